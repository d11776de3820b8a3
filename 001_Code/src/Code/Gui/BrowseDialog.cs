/*
 * Lets the user pick a dataroom, or an item inside one, from a tree that loads lazily: configured
 * servers at the root, then hosts with their datarooms, then each folder's children. Every
 * expandable node starts with one placeholder child. On the node's first expansion,
 * Tree_BeforeExpand swaps that placeholder for data fetched from the server, so each node loads
 * only once. Load opens the server dialog when no server is configured and then fills the root
 * level. Double-clicking the add-server entry, or a server that is not connected, refills the root
 * after a successful edit. OK turns the selected node into a Recent.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SendTo.Code.Enums;
using SendTo.Controls;
using SendTo.Translations;

namespace SendTo
{
    /// <summary>
    /// Shows the servers with their datarooms and folders; the chosen folder becomes a recent target.
    /// </summary>
    public class BrowseDialog : Form
    {
        /// <summary>
        /// When true, only folders are listed: the flag is passed to GetChildren and non-folders
        /// are also filtered out locally.
        /// </summary>
        private readonly bool _foldersOnly;
        /// <summary>
        /// Only its Server is used: the matching server node is selected, but no dataroom or folder
        /// inside it.
        /// </summary>
        private readonly Recent _preselected;
        private readonly TreeView _tree;
        private readonly Button _btnOK;

        public BrowseDialog(Recent preselected, bool foldersOnly)
        {
            _preselected = preselected;
            _foldersOnly = foldersOnly;
            // HideSelection is off so the chosen node stays highlighted while focus is on the
            // buttons.
            _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            var pnlButtons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            // Starts disabled and has no DialogResult, so it can close the form only through
            // BtnOK_Click, after Recent is built.
            _btnOK = new Button { Text = TranslationService.Instance.Translate("OK"), Enabled = false, Location = new Point(230, 6) };
            var btnCancel = new Button { Text = TranslationService.Instance.Translate("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(311, 6) };
            pnlButtons.Controls.AddRange(new Control[] { _btnOK, btnCancel });
            Controls.Add(_tree);
            Controls.Add(pnlButtons);
            CancelButton = btnCancel;
            ClientSize = new Size(400, 420);
            StartPosition = FormStartPosition.CenterParent;
            this.SetTitle("TargetFolder");

            _tree.BeforeExpand += Tree_BeforeExpand;
            // Re-evaluated on each selection, so OK is enabled only while a dataroom or item node
            // is selected.
            _tree.AfterSelect += (sender, e) => _btnOK.Enabled = IsTarget(SelectedTag);
            _tree.NodeMouseDoubleClick += Tree_NodeMouseDoubleClick;
            _btnOK.Click += BtnOK_Click;
            Load += BrowseDialog_Load;
        }

        /// <summary>
        /// Gets the chosen folder; null if the dialog was cancelled.
        /// </summary>
        public Recent Recent { get; private set; }

        private TreeNodeTag SelectedTag
        {
            // The cast relies on every node being built by NewNode.
            get { return _tree.SelectedNode == null ? null : ((TreeNodeForScreenReader)_tree.SelectedNode).TreeNodeTag; }
        }

        private static bool IsTarget(TreeNodeTag tag)
        {
            // Dataroom and item nodes are selectable targets; server, host, placeholder, error and
            // add-server nodes are not.
            return tag != null && (tag.TreeNodeType == NodeType.DR || tag.TreeNodeType == NodeType.DMO);
        }

        private static TreeNodeForScreenReader NewNode(string text, TreeNodeTag tag, bool expandable)
        {
            var node = new TreeNodeForScreenReader { Text = text, Name = tag.ToString() };
            ((TreeNode)node).Tag = tag;
            // The single placeholder child makes the node show an expand glyph and marks it as not
            // yet loaded for Tree_BeforeExpand.
            if (expandable)
            {
                node.Nodes.Add(NewNode("...", new TreeNodeTag(NodeType.Waiting), false));
            }

            return node;
        }

        private void BrowseDialog_Load(object sender, EventArgs e)
        {
            // The server dialog's result is ignored here, because FillServers reads
            // Program._servers again either way.
            if (Program._servers == null || Program._servers.Length == 0)
            {
                ShowServerDialog();
            }

            FillServers();
        }

        private DialogResult ShowServerDialog()
        {
            using (var serverDialog = new ServerDialog())
            {
                return serverDialog.ShowDialog(this);
            }
        }

        private void FillServers()
        {
            // Clearing discards every loaded subtree, so a refill collapses the tree and later
            // expansions load again.
            _tree.Nodes.Clear();
            if (Program._servers == null || Program._servers.Length == 0)
            {
                _tree.Nodes.Add(NewNode(TranslationService.Instance.Translate("NoServerConfigured"), new TreeNodeTag(NodeType.NoServers), false));
            }
            else
            {
                foreach (Server server in Program._servers)
                {
                    var node = NewNode(server.URLWithoutProtocol, new TreeNodeTag(server, (Host)null, NodeType.System), true);
                    _tree.Nodes.Add(node);
                    if (_preselected != null && server.Equals(_preselected.Server))
                    {
                        _tree.SelectedNode = node;
                    }
                }
            }

            // The add-server entry is always added last, even when no server exists.
            _tree.Nodes.Add(NewNode(TranslationService.Instance.Translate("AddNewServer"), new TreeNodeTag(NodeType.CreateNewServer), false));
        }

        private void Tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            var node = (TreeNodeForScreenReader)e.Node;
            // Loads only a node whose single child is the placeholder. A loaded node, an empty
            // one, or one that holds an error child returns at once, so a failed load is not
            // retried on later expansions.
            if (node.Nodes.Count != 1 || ((TreeNodeForScreenReader)node.Nodes[0]).TreeNodeTag.TreeNodeType != NodeType.Waiting)
            {
                return;
            }

            TreeNodeTag tag = node.TreeNodeTag;
            // The placeholder is removed before loading, so on failure the error node becomes the
            // only child.
            node.Nodes.Clear();
            Cursor = Cursors.WaitCursor;
            try
            {
                // Sets the shared static current server before any server call is made.
                Program._server = tag.Server;
                if (tag.TreeNodeType == NodeType.System)
                {
                    // A false result is turned into an exception, which is caught below and shown
                    // as an error node.
                    if (!tag.Server.GetDatarooms(false))
                    {
                        throw new Exception(TranslationService.Instance.Translate("APICallFailed"));
                    }

                    tag.Server.SortHosts();
                    foreach (Host host in tag.Server.Hosts)
                    {
                        // Host nodes are built without a placeholder and expanded at once; their
                        // dataroom children are those whose HostID matches, ordered by name.
                        var hostNode = NewNode(host.Name, new TreeNodeTag(tag.Server, host, NodeType.DRC), false);
                        foreach (Dataroom dataroom in tag.Server.Datarooms.Where(d => d.HostID == host.ID).OrderBy(d => d.Name))
                        {
                            // A dataroom node carries its root folder as its DMO. Expanding it
                            // therefore lists the root's children, and OK takes its item ID from
                            // there.
                            hostNode.Nodes.Add(NewNode(dataroom.Name, new TreeNodeTag(tag.Server, dataroom, DMO.GetDataroomRootFolder(dataroom), NodeType.DR), true));
                        }

                        node.Nodes.Add(hostNode);
                        hostNode.Expand();
                    }
                }
                else
                {
                    foreach (DMO child in tag.DMO.GetChildren(_foldersOnly).Where(child => child.IsFolder || !_foldersOnly))
                    {
                        // Only folders get a placeholder, so documents cannot be expanded.
                        node.Nodes.Add(NewNode(child.Name, new TreeNodeTag(tag.Server, tag.Dataroom, child, NodeType.DMO), child.IsFolder));
                    }
                }
            }
            catch (Exception ex)
            {
                node.Nodes.Add(NewNode(ex.Message, new TreeNodeTag(NodeType.Error), false));
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void Tree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNodeTag tag = ((TreeNodeForScreenReader)e.Node).TreeNodeTag;
            // The list is refilled only when the server dialog returns OK or ModifyServer reports
            // true.
            if (tag.TreeNodeType == NodeType.CreateNewServer && ShowServerDialog() == DialogResult.OK)
            {
                FillServers();
            }
            else if (tag.TreeNodeType == NodeType.System && !tag.Server.IsConnected && ControlActions.ModifyServer(tag.Server))
            {
                FillServers();
            }
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            TreeNodeTag tag = SelectedTag;
            // For a dataroom node named Board on server host.example, path is "/Board" and the
            // display text becomes "host.example / /Board"; other nodes use the item's FullPath.
            string path = tag.TreeNodeType == NodeType.DR ? "/" + tag.Dataroom.Name : tag.DMO.FullPath;
            Recent = new Recent(tag.Server.URLWithoutProtocol + " / " + path, tag.DMO.ID, tag.Dataroom.ID, true);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}

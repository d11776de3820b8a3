using System;
using System.Threading;

namespace SendTo.Controls
{
    partial class DescValueUnit : System.Windows.Forms.UserControl
    {
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler QueryAccessibilityHelp
        {
            add { AddHandler(ref Cf8lntxd2N, value); }
            remove { RemoveHandler(ref Cf8lntxd2N, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler QueryContinueDrag
        {
            add { AddHandler(ref tlXlrguhUf, value); }
            remove { RemoveHandler(ref tlXlrguhUf, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler RegionChanged
        {
            add { AddHandler(ref oO1lKVInFD, value); }
            remove { RemoveHandler(ref oO1lKVInFD, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler Resize
        {
            add { AddHandler(ref I5VlzLPsJ4, value); }
            remove { RemoveHandler(ref I5VlzLPsJ4, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler RightToLeftChanged
        {
            add { AddHandler(ref Ac7piEKmfP, value); }
            remove { RemoveHandler(ref Ac7piEKmfP, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler Scroll
        {
            add { AddHandler(ref AUwpdCJYei, value); }
            remove { RemoveHandler(ref AUwpdCJYei, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler SizeChanged
        {
            add { AddHandler(ref RDApwhAmFT, value); }
            remove { RemoveHandler(ref RDApwhAmFT, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler StyleChanged
        {
            add { AddHandler(ref jstp25jaoL, value); }
            remove { RemoveHandler(ref jstp25jaoL, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler SystemColorsChanged
        {
            add { AddHandler(ref TkJpEJ6kNV, value); }
            remove { RemoveHandler(ref TkJpEJ6kNV, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler TabIndexChanged
        {
            add { AddHandler(ref CGgpHpqOce, value); }
            remove { RemoveHandler(ref CGgpHpqOce, value); }
        }

        private static void AddHandler(ref EventHandler field, EventHandler value)
        {
            EventHandler current = field;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref field, combined, previous);
            }
            while ((object)current != (object)previous);
        }

        private static void RemoveHandler(ref EventHandler field, EventHandler value)
        {
            EventHandler current = field;
            EventHandler previous;
            do
            {
                previous = current;
                EventHandler reduced = (EventHandler)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref field, reduced, previous);
            }
            while ((object)current != (object)previous);
        }
    }
}

/*
 * Hides ten events inherited from Control behind same-named events marked obsolete as errors, so
 * subscribing to them through a DescValueUnit reference fails to compile. Their accessors keep
 * handlers in the class's own fields through two lock-free helpers, which retry a compare-and-swap
 * until no other thread has changed the field in between. Code holding a Control reference still
 * reaches the base events, since new only hides them for this type.
 */
using System;
using System.Threading;

namespace SendTo.Controls
{
    partial class DescValueUnit : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The true argument makes any use of the event a compile error rather than a warning.
        /// </summary>
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler QueryAccessibilityHelp
        {
            add { AddHandler(ref queryAccessibilityHelpEvent, value); }
            remove { RemoveHandler(ref queryAccessibilityHelpEvent, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler QueryContinueDrag
        {
            add { AddHandler(ref queryContinueDragEvent, value); }
            remove { RemoveHandler(ref queryContinueDragEvent, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler RegionChanged
        {
            add { AddHandler(ref regionChangedEvent, value); }
            remove { RemoveHandler(ref regionChangedEvent, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler Resize
        {
            add { AddHandler(ref resizeEvent, value); }
            remove { RemoveHandler(ref resizeEvent, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler RightToLeftChanged
        {
            add { AddHandler(ref rightToLeftChangedEvent, value); }
            remove { RemoveHandler(ref rightToLeftChangedEvent, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler Scroll
        {
            add { AddHandler(ref scrollEvent, value); }
            remove { RemoveHandler(ref scrollEvent, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler SizeChanged
        {
            add { AddHandler(ref sizeChangedEvent, value); }
            remove { RemoveHandler(ref sizeChangedEvent, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler StyleChanged
        {
            add { AddHandler(ref styleChangedEvent, value); }
            remove { RemoveHandler(ref styleChangedEvent, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler SystemColorsChanged
        {
            add { AddHandler(ref systemColorsChangedEvent, value); }
            remove { RemoveHandler(ref systemColorsChangedEvent, value); }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler TabIndexChanged
        {
            add { AddHandler(ref tabIndexChangedEvent, value); }
            remove { RemoveHandler(ref tabIndexChangedEvent, value); }
        }

        private static void AddHandler(ref EventHandler field, EventHandler value)
        {
            EventHandler current = field;
            EventHandler previous;
            do
            {
                previous = current;
                // Combining with a null previous yields value alone, so the first handler needs no
                // special case.
                EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                // CompareExchange stores combined only if the field still holds previous, and
                // returns what it held. If another thread first set it from null to h2, it returns
                // h2, and the loop repeats and stores h2 plus value. The loop test casts to object
                // to compare references, since delegate == compares invocation lists.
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
                // Remove drops the last occurrence of value. It returns previous unchanged when
                // value is absent, or null when no handler is left.
                EventHandler reduced = (EventHandler)Delegate.Remove(previous, value);
                // This is the same retry as in AddHandler: a changed field sends the loop round
                // again with the newer list.
                current = Interlocked.CompareExchange(ref field, reduced, previous);
            }
            while ((object)current != (object)previous);
        }
    }
}

/*
 * Hides ten events inherited from Control behind new events of the same names. Each new event is
 * marked obsolete with the error flag set, so any code that subscribes or unsubscribes through a
 * DescValueUnit reference fails to compile. Each hidden event keeps its subscribers in its own
 * delegate field, and its add and remove accessors update that field with the same lock-free
 * compare-and-swap loop. Code holding the control as a Control or UserControl still reaches the
 * base events, because new hides a member only for code whose static type is this class.
 */
namespace SendTo.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public partial class DescValueUnit : UserControl 
    {
        /// <summary>
        /// Passing true to Obsolete turns every use of this event into a compile error instead of a
        /// warning; the message text is what the compiler reports.
        /// </summary>
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler GotFocus
        {
            // Combines and stores, retrying until no other thread has changed the field in
            // between, so two concurrent subscriptions cannot overwrite each other.
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                // Only the first pass reads the field directly; each later pass starts from the
                // value CompareExchange handed back, which saves a second read.
                EventHandler eventHandler = this.gotFocusEvent;
                do
                {
                    comparand = eventHandler;
                    // Combine builds a new invocation list and leaves the snapshot untouched, so
                    // the snapshot is still valid for the comparison below. With an empty field,
                    // Combine(null, h) yields h; adding a null value gives back the snapshot
                    // itself.
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    // CompareExchange stores the new list only if the field still holds the
                    // snapshot, and it returns whatever the field held. Example: the field is null
                    // and this thread adds h1, but another thread stores h2 first. The exchange
                    // returns h2, which differs from the null snapshot, so the loop repeats with
                    // h2 and finally stores h2 followed by h1.
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.gotFocusEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            // Mirrors the add loop with Remove in place of Combine, so a concurrent add or remove
            // is retried against the newer list instead of being lost.
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.gotFocusEvent;
                do
                {
                    comparand = eventHandler;
                    // Remove drops the last occurrence of the value's invocation list. If the
                    // handler is not subscribed, the snapshot comes back unchanged and the
                    // exchange rewrites the same list. Removing the only handler leaves null.
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.gotFocusEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        /// <summary>
        /// Hidden the same way as GotFocus, with handleCreatedEvent as its own store.
        /// </summary>
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler HandleCreated
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.handleCreatedEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    // A failed exchange leaves the newer list in eventHandler, which becomes the
                    // next comparand. No lock is taken, so the accessor never blocks; it only
                    // loops again while other threads keep changing this one field.
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.handleCreatedEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            // Each event has a separate field, so removing here never contends with updates to the
            // other nine events' lists.
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.handleCreatedEvent;
                do
                {
                    comparand = eventHandler;
                    // Example: the field holds h1, h2, h1; removing h1 takes the last occurrence
                    // and leaves h1, h2.
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.handleCreatedEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        /// <summary>
        /// Hidden like the others; handleDestroyedEvent is updated only through these two accessors
        /// in this file.
        /// </summary>
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler HandleDestroyed
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.handleDestroyedEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    // The loop condition compares the returned value with the snapshot; equality
                    // means the exchange succeeded and the new list is in place.
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.handleDestroyedEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.handleDestroyedEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.handleDestroyedEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        /// <summary>
        /// The base HelpRequested event uses its own handler type, but new hides a member by name
        /// alone, so this EventHandler-typed event still shadows it.
        /// </summary>
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler HelpRequested
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.helpRequestedEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    // Adding the same handler twice keeps two entries, and it would be invoked
                    // twice per raise; Combine does not remove duplicates.
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.helpRequestedEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.helpRequestedEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.helpRequestedEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        /// <summary>
        /// Same hiding and compare-and-swap pattern, backed by imeModeChangedEvent.
        /// </summary>
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler ImeModeChanged
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.imeModeChangedEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.imeModeChangedEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.imeModeChangedEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    // Unsubscribing from an empty list leaves null; Remove on a null source
                    // returns null, and the exchange stores null again.
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.imeModeChangedEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        /// <summary>
        /// Hides Invalidated for DescValueUnit-typed code, using invalidatedEvent as its store.
        /// </summary>
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler Invalidated
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.invalidatedEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.invalidatedEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.invalidatedEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.invalidatedEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        /// <summary>
        /// The base KeyDown event takes a key-specific handler type, while this one is a plain
        /// EventHandler; because new hides by name, the types need not match, and handlers written
        /// for the base signature cannot bind here.
        /// </summary>
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler KeyDown
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.keyDownEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    // Same exchange as above, but targeting keyDownEvent; passing the wrong field
                    // by ref here would silently merge two events' subscribers.
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.keyDownEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.keyDownEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.keyDownEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        /// <summary>
        /// KeyPress is hidden the same way, also declared as a plain EventHandler instead of the
        /// base event's key-press handler type.
        /// </summary>
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler KeyPress
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.keyPressEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.keyPressEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.keyPressEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    // Remove matches by target and method, so a handler built from a different
                    // instance's method is left in place.
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.keyPressEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        /// <summary>
        /// KeyUp follows the KeyDown pattern with its own keyUpEvent field.
        /// </summary>
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler KeyUp
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.keyUpEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.keyUpEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.keyUpEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.keyUpEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        /// <summary>
        /// Hides Layout for DescValueUnit-typed code; the base Layout event keeps its own
        /// subscribers, separate from layoutEvent.
        /// </summary>
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler Layout
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.layoutEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    // The compare-and-swap keeps layoutEvent consistent even if handlers are
                    // attached from several threads at once.
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.layoutEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.layoutEvent;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    // Failed exchanges loop with the fresher list, as in the add accessor, until
                    // this removal lands on an unchanged field.
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.layoutEvent, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }
    }
}

namespace SendTo.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public partial class DescValueUnit : UserControl 
    {
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler GotFocus
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.HRyl8c1UoG;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.HRyl8c1UoG, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.HRyl8c1UoG;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.HRyl8c1UoG, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler HandleCreated
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.dadlZPAw8m;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.dadlZPAw8m, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.dadlZPAw8m;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.dadlZPAw8m, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler HandleDestroyed
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.YHjlsSEXtu;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.YHjlsSEXtu, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.YHjlsSEXtu;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.YHjlsSEXtu, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler HelpRequested
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.y5RlNXvYP0;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.y5RlNXvYP0, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.y5RlNXvYP0;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.y5RlNXvYP0, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler ImeModeChanged
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.c5wlJfjg5q;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.c5wlJfjg5q, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.c5wlJfjg5q;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.c5wlJfjg5q, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler Invalidated
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.W1Tl5oHkZ2;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.W1Tl5oHkZ2, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.W1Tl5oHkZ2;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.W1Tl5oHkZ2, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler KeyDown
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.RJHlUtE8cd;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.RJHlUtE8cd, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.RJHlUtE8cd;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.RJHlUtE8cd, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler KeyPress
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.MbTlexx81Q;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.MbTlexx81Q, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.MbTlexx81Q;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.MbTlexx81Q, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler KeyUp
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.OM8ltXSI5s;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.OM8ltXSI5s, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.OM8ltXSI5s;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.OM8ltXSI5s, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }

        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler Layout
        {
            add
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.y9jlMVTbQe;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Combine(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.y9jlMVTbQe, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
            remove
            {
                EventHandler comparand;
                EventHandler eventHandler2;
                EventHandler eventHandler = this.y9jlMVTbQe;
                do
                {
                    comparand = eventHandler;
                    eventHandler2 = (EventHandler)Delegate.Remove(comparand, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.y9jlMVTbQe, eventHandler2, comparand);
                }
                while (eventHandler != comparand);
            }
        }
    }
}

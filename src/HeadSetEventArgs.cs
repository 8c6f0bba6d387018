/*
 * Carries the raw integer event code passed to OnHeadSetEventOccurred.
 */
namespace HeadSets
{
    using System;

    public class HeadSetEventArgs : EventArgs
    {
        public int EventType { get; }

        public HeadSetEventArgs(int type)
        {
            this.EventType = type;
        }
    }
}

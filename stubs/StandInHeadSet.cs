// A stand-in, not a real driver: a headset driver talks to a USB headset, which these machines
// don't have. This class is that driver and its device in one. Each Act call records its
// command's name and succeeds, and the device acknowledges Initialize and Complete at once.
namespace HeadSets
{
    using System.Collections.Generic;

    /// <summary>
    /// A driver whose device answers every command and can raise any device event.
    /// </summary>
    public class StandInHeadSet : HeadSet
    {
        /// <summary>
        /// The names of the commands that reached the driver, in order.
        /// </summary>
        public List<string> Commands { get; } = new List<string>();

        public override IEnumerable<string> HeadSetVids { get; } = new[] { "0000" };

        /// <summary>
        /// Raises a device event such as a key press or an error, as the device would.
        /// </summary>
        public void RaiseEvent(int type)
        {
            this.OnHeadSetEventOccurred(type);
        }

        protected override int ActInitialize()
        {
            int result = this.Act("Initialize");
            this.OnHeadSetEventOccurred((int)HeadSetEventType.Initialized);
            return result;
        }

        protected override int ActComplete()
        {
            int result = this.Act("Complete");
            this.OnHeadSetEventOccurred((int)HeadSetEventType.Completed);
            return result;
        }

        protected override int ActDeviceChanged(string vid, string pid) => this.Act("DeviceChanged");

        protected override int ActOutgoingCall() => this.Act("OutgoingCall");

        protected override int ActIncomingCall() => this.Act("IncomingCall");

        protected override int ActAcceptOutgoingCall() => this.Act("AcceptOutgoingCall");

        protected override int ActAcceptIncomingCall() => this.Act("AcceptIncomingCall");

        protected override int ActEndCall() => this.Act("EndCall");

        protected override int ActMuteOn() => this.Act("MuteOn");

        protected override int ActMuteOff() => this.Act("MuteOff");

        private int Act(string command)
        {
            this.Commands.Add(command);
            return 0;
        }
    }
}

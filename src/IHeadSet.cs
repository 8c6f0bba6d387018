/*
 * Public contract implemented by HeadSet: an index, both states, the VID list, commands returning
 * an int (HeadSet returns -1 for a call in the wrong state), and an event for device
 * notifications.
 */
namespace HeadSets
{
    using System;
    using System.Collections.Generic;

    public interface IHeadSet
    {
        int HeadSetIndex { get; set; }

        HeadSetPhoneStatus HeadSetPhoneStatus { get; }

        HeadSetMuteStatus HeadSetMuteStatus { get; }

        IEnumerable<string> HeadSetVids { get; }

        int Initialize();

        int Complete();

        int DeviceChanged(string vid, string pid, HeadSetPhoneStatus phoneStatus, HeadSetMuteStatus muteStatus);

        int OutgoingCall();

        int IncomingCall();

        int AcceptOutgoingCall();

        int AcceptIncomingCall();

        int EndCall();

        int MuteOn();

        int MuteOff();

        event EventHandler<HeadSetEventArgs> HeadSetEventOccurred;
    }
}

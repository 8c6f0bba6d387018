/*
 * Integer event codes. HeadSet.OnHeadSetEventOccurred compares its int argument against these and
 * raises events only for Initialized, Completed, EvtHandsetKey, EvtMuteKey and EvtError.
 */
namespace HeadSets
{
    public enum HeadSetEventType
    {
        None = 0,
        SocketConnected = 1,
        EstablishConnection = 2,
        Initialized = 3,
        Completed = 4,
        OutCallAccepted = 5,
        InCallAccepted = 6,
        AckCallEnded = 7,
        AckOutgoingCall = 8,
        EvtHandsetKey = 9,
        AckIncomingCall = 10,
        AckMuteHeadSet = 11,
        AckUnmuteHeadSet = 12,
        EvtMuteKey = 13,
        DeviceConnected = 14,
        DeviceDisconnected = 15,
        EvtError = 16,
        NumOfType = 17,
    }
}

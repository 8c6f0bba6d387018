/*
 * Call-state and mute-state values tracked by HeadSet, which rejects commands while None.
 */
namespace HeadSets
{
    public enum HeadSetPhoneStatus
    {
        None,
        Ready,
        OutCalling,
        InCalling,
        Run
    }

    public enum HeadSetMuteStatus
    {
        Mute,
        Unmute
    }
}

/*
 * Adds readable predicates over the two status enums that HeadSet keeps, so callers can test call
 * and mute state without comparing members directly.
 */
namespace HeadSets
{
    public static class HeadSetExtension
    {
        /// <summary>
        /// 0ffhook中か否かを取得する。
        /// </summary>
        /// <returns>0ffhook中ならtrue。</returns>
        public static bool IsOffHook(this HeadSetPhoneStatus phoneStatus)
        {
            // OutCalling counts as off hook together with Run, while InCalling, the ringing state,
            // does not.
            return
                phoneStatus == HeadSetPhoneStatus.OutCalling
                || phoneStatus == HeadSetPhoneStatus.Run;
        }

        /// <summary>
        /// 着信中か否かを取得する。
        /// </summary>
        /// <returns>着信中ならtrue。</returns>
        public static bool IsRinging(this HeadSetPhoneStatus phoneStatus)
        {
            return
                phoneStatus == HeadSetPhoneStatus.InCalling;
        }

        /// <summary>
        /// マイクミュート中か否かを取得する。
        /// </summary>
        /// <returns>マイクミュート中ならtrue。</returns>
        public static bool IsMuteOn(this HeadSetMuteStatus muteStatus)
        {
            return
                muteStatus == HeadSetMuteStatus.Mute;
        }
    }
}

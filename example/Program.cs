/*
 * Builds three setting descriptors and runs HeadSetConfig in a fixed order: Read, then each Load,
 * then Write. It prints the loaded values, then drives a StandInHeadSet through one incoming call
 * and prints its phone and mute status after each step. Logging is turned on first, so the config
 * and headset calls can write trace lines.
 */
namespace HeadSetExample
{
    using System;
    using System.Collections.Generic;
    using HeadSets;

    /// <summary>
    /// A caller's part: settings from HeadSetConfig.txt, trace lines in HeadSet.log, and one call
    /// through a driver, here the stand-in.
    /// </summary>
    public static class Program
    {
        private const string ModuleName = "HeadSetExample";

        public static void Main()
        {
            // LoggingTests shows that nothing is written to HeadSet.log while this flag is off.
            Logging.DoWriteLog = true;

            var userName = new StrParamInfo("UserName", "guest", "the user's name", ModuleName);
            var volume = new ValParamInfo<int>("Volume", 5, "the ring volume", ModuleName);
            // The count key "RingToneCount" says how many items to read. Each item key comes from
            // the "RingTone{0}" pattern, giving RingTone1 and RingTone2, as the "Item{0}" lists in
            // HeadSetConfigTests show.
            var ringTones = new EnumParamInfo(
                "RingToneCount", 2, "the number of ring tones", "RingTone{0}",
                new Dictionary<int, string> { [1] = "bell", [2] = "chime" }, ModuleName);

            // Read must come before the loads, because Load takes its values from the lines Read
            // keeps. Each descriptor is passed by ref, so Load may replace the caller's variable.
            HeadSetConfig.Read(ModuleName);
            HeadSetConfig.Load(ref userName);
            HeadSetConfig.Load(ref volume);
            HeadSetConfig.Load(ref ringTones);
            // Per HeadSetConfigTests, Write keeps the file's lines and appends settings the file
            // lacked, with their defaults.
            HeadSetConfig.Write(ModuleName);

            Console.WriteLine("UserName = " + userName.Value);
            Console.WriteLine("Volume = " + volume.Value);
            foreach (KeyValuePair<int, string> ringTone in ringTones.EnumValues)
            {
                Console.WriteLine("RingTone" + ringTone.Key + " = " + ringTone.Value);
            }

            var headSet = new StandInHeadSet();
            // EventType arrives as an int and is cast back to the enum so its name is printed.
            headSet.HeadSetEventOccurred += (sender, e) => Console.WriteLine("Event: " + (HeadSetEventType)e.EventType);

            Show(headSet, "Initialize() = " + headSet.Initialize());
            Show(headSet, "IncomingCall() = " + headSet.IncomingCall());
            Show(headSet, "AcceptIncomingCall() = " + headSet.AcceptIncomingCall());
            Show(headSet, "MuteOn() = " + headSet.MuteOn());
            // Simulates the device's mute key. HeadSetTests shows key events are passed on only
            // after Initialized.
            headSet.RaiseEvent((int)HeadSetEventType.EvtMuteKey);
            Show(headSet, "mute key");
            Show(headSet, "MuteOff() = " + headSet.MuteOff());
            // Per the Mute test, this returns -1 and never reaches the driver.
            Show(headSet, "MuteOff() while unmuted = " + headSet.MuteOff());
            Show(headSet, "EndCall() = " + headSet.EndCall());
            Show(headSet, "Complete() = " + headSet.Complete());
        }

        private static void Show(IHeadSet headSet, string step)
        {
            Console.WriteLine(
                "{0}: {1}, {2}, IsRinging = {3}, IsOffHook = {4}, IsMuteOn = {5}",
                step,
                headSet.HeadSetPhoneStatus,
                headSet.HeadSetMuteStatus,
                headSet.HeadSetPhoneStatus.IsRinging(),
                headSet.HeadSetPhoneStatus.IsOffHook(),
                headSet.HeadSetMuteStatus.IsMuteOn());
        }
    }
}

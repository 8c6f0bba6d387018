/*
 * Each test drives a fresh StandInHeadSet through the public HeadSet methods. It checks three
 * things: the return code (0 accepted, -1 refused), the resulting status, and the Commands list of
 * calls that reached the driver. A refused call never shows up in Commands, so the two checks
 * together show that the state rules are enforced before the driver is called.
 */
namespace HeadSets.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using Xunit;

    /// <summary>
    /// HeadSet writes trace lines through the static Logging, so these tests share its collection.
    /// </summary>
    [Collection(FileCollection.Name)]
    public class HeadSetTests
    {
        [Fact]
        public void Lifecycle()
        {
            var headSet = new StandInHeadSet();

            // Complete before Initialize and a second Initialize are both refused, and Complete
            // takes the status back to None.
            Assert.Equal(-1, headSet.Complete());
            Assert.Equal(0, headSet.Initialize());
            Assert.Equal(HeadSetPhoneStatus.Ready, headSet.HeadSetPhoneStatus);
            Assert.Equal(-1, headSet.Initialize());
            Assert.Equal(0, headSet.Complete());
            Assert.Equal(HeadSetPhoneStatus.None, headSet.HeadSetPhoneStatus);
            Assert.Equal(new[] { "Initialize", "Complete" }, headSet.Commands);
        }

        [Fact]
        public void Calls()
        {
            var headSet = new StandInHeadSet();
            // Method groups collected as Func<int> so that every call command can be tried before
            // Initialize.
            var commands = new Func<int>[]
            {
                headSet.OutgoingCall, headSet.IncomingCall, headSet.AcceptOutgoingCall, headSet.AcceptIncomingCall, headSet.EndCall,
            };

            Assert.All(commands, command => Assert.Equal(-1, command()));
            Assert.Empty(headSet.Commands);

            headSet.Initialize();
            Assert.Equal(0, headSet.OutgoingCall());
            Assert.Equal(HeadSetPhoneStatus.OutCalling, headSet.HeadSetPhoneStatus);
            Assert.Equal(0, headSet.AcceptOutgoingCall());
            Assert.Equal(HeadSetPhoneStatus.Run, headSet.HeadSetPhoneStatus);
            Assert.Equal(0, headSet.EndCall());
            Assert.Equal(HeadSetPhoneStatus.Ready, headSet.HeadSetPhoneStatus);
            // A second IncomingCall while InCalling still returns 0, but Commands expects only one
            // IncomingCall, so the repeat does not reach the driver.
            Assert.Equal(0, headSet.IncomingCall());
            Assert.Equal(0, headSet.IncomingCall());
            Assert.Equal(HeadSetPhoneStatus.InCalling, headSet.HeadSetPhoneStatus);
            Assert.Equal(0, headSet.AcceptIncomingCall());
            Assert.Equal(HeadSetPhoneStatus.Run, headSet.HeadSetPhoneStatus);
            Assert.Equal(
                new[] { "Initialize", "OutgoingCall", "AcceptOutgoingCall", "EndCall", "IncomingCall", "AcceptIncomingCall" },
                headSet.Commands);
        }

        [Fact]
        public void Mute()
        {
            var headSet = new StandInHeadSet();

            // Mute commands are refused before Initialize, and when the device is already in the
            // requested state. Only the two accepted mute commands appear in Commands.
            Assert.Equal(-1, headSet.MuteOn());
            headSet.Initialize();
            Assert.Equal(-1, headSet.MuteOff());
            Assert.Equal(0, headSet.MuteOn());
            Assert.Equal(HeadSetMuteStatus.Mute, headSet.HeadSetMuteStatus);
            Assert.Equal(-1, headSet.MuteOn());
            Assert.Equal(0, headSet.MuteOff());
            Assert.Equal(HeadSetMuteStatus.Unmute, headSet.HeadSetMuteStatus);
            Assert.Equal(new[] { "Initialize", "MuteOn", "MuteOff" }, headSet.Commands);
        }

        [Fact]
        public void DeviceChangedTakesTheDeviceState()
        {
            var headSet = new StandInHeadSet();

            // Before Initialize the call is refused and the status stays None. Afterwards, the
            // phone and mute states passed in are taken as they are.
            Assert.Equal(-1, headSet.DeviceChanged("0000", "0001", HeadSetPhoneStatus.Run, HeadSetMuteStatus.Mute));
            Assert.Equal(HeadSetPhoneStatus.None, headSet.HeadSetPhoneStatus);

            headSet.Initialize();
            Assert.Equal(0, headSet.DeviceChanged("0000", "0001", HeadSetPhoneStatus.Run, HeadSetMuteStatus.Mute));
            Assert.Equal(HeadSetPhoneStatus.Run, headSet.HeadSetPhoneStatus);
            Assert.Equal(HeadSetMuteStatus.Mute, headSet.HeadSetMuteStatus);
            Assert.Equal(new[] { "Initialize", "DeviceChanged" }, headSet.Commands);
        }

        [Fact]
        public void CommandsArePaced()
        {
            var headSet = new StandInHeadSet();
            headSet.Initialize();
            headSet.IncomingCall();

            // The watch starts right after IncomingCall returns, so an elapsed time of at least 45
            // ms shows that EndCall waited before reaching the driver.
            Stopwatch watch = Stopwatch.StartNew();
            headSet.EndCall();

            // The gap runs from the return of the previous driver call, which was just before.
            Assert.True(watch.ElapsedMilliseconds >= 45, watch.ElapsedMilliseconds + " ms");
        }

        [Fact]
        public void DeviceEventsAreForwardedByState()
        {
            var headSet = new StandInHeadSet();
            var events = new List<int>();
            headSet.HeadSetEventOccurred += (sender, e) => events.Add(e.EventType);

            // Before Initialized, the key events are dropped but EvtError is forwarded.
            // Initialized is forwarded and sets Ready.
            headSet.RaiseEvent((int)HeadSetEventType.EvtHandsetKey);
            headSet.RaiseEvent((int)HeadSetEventType.EvtMuteKey);
            headSet.RaiseEvent((int)HeadSetEventType.EvtError);
            headSet.RaiseEvent((int)HeadSetEventType.Initialized);
            Assert.Equal(HeadSetPhoneStatus.Ready, headSet.HeadSetPhoneStatus);
            // Once ready, a repeated Initialized, AckCallEnded and the unknown value 99 are not
            // forwarded, while the two key events are. Completed is forwarded and returns the
            // status to None.
            headSet.RaiseEvent((int)HeadSetEventType.Initialized);
            headSet.RaiseEvent((int)HeadSetEventType.EvtHandsetKey);
            headSet.RaiseEvent((int)HeadSetEventType.EvtMuteKey);
            headSet.RaiseEvent((int)HeadSetEventType.AckCallEnded);
            headSet.RaiseEvent(99);
            headSet.OutgoingCall();
            headSet.RaiseEvent((int)HeadSetEventType.Completed);
            Assert.Equal(HeadSetPhoneStatus.None, headSet.HeadSetPhoneStatus);

            var expected = new[]
            {
                HeadSetEventType.EvtError, HeadSetEventType.Initialized, HeadSetEventType.EvtHandsetKey,
                HeadSetEventType.EvtMuteKey, HeadSetEventType.Completed,
            };
            // Events are compared as ints, because that is how the handler receives them.
            Assert.Equal(expected.Select(type => (int)type), events);
        }

        [Fact]
        public void StateChecks()
        {
            // Enum.GetValues returns the values in order, and each check is true for exactly the
            // statuses listed.
            Assert.Equal(
                new[] { HeadSetPhoneStatus.OutCalling, HeadSetPhoneStatus.Run },
                Enum.GetValues<HeadSetPhoneStatus>().Where(status => status.IsOffHook()));
            Assert.Equal(
                new[] { HeadSetPhoneStatus.InCalling },
                Enum.GetValues<HeadSetPhoneStatus>().Where(status => status.IsRinging()));
            Assert.Equal(
                new[] { HeadSetMuteStatus.Mute },
                Enum.GetValues<HeadSetMuteStatus>().Where(status => status.IsMuteOn()));
        }
    }
}

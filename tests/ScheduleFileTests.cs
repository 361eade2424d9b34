/*
 * Tests ScheduleFile's holidays, weekly events and one-time events. The tests cover a round trip
 * through the generated schema object, plain XML export and import, holiday index reuse and
 * deletion, and weekly event validation. Filled builds the populated schedule most tests start
 * from. AssertSameSchedule compares two schedules by each item's XElement text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DXMXML;
using FirmwareNotification;
using Xunit;
using Schema = LiquidXmlObjects.NGGatewayConfigSchema.Ns;

namespace Tests
{
    /// <summary>
    /// xUnit runs tests that share this collection name one at a time, never in parallel with each
    /// other.
    /// </summary>
    [Collection("DXMXML")]
    public class ScheduleFileTests
    {
        // Two holidays, a weekly event on a float register excluding holiday 2, a one-time event
        // on an integer register and the dynamic scheduler on.
        private static MainFile Filled()
        {
            MainFile main = new MainFile(IXNORIAPrefix.IXNORIA1000);
            ScheduleFile s = main.ScheduleFile;
            // For i = 0 and 1 this gives holiday dates 12/20–12/21/2024 and 12/21–12/22/2024, each
            // named after its Index.
            for (int i = 0; i < 2; i++)
            {
                s.AddHoliday();
                Holiday h = s.Holidays[i];
                h.Name = "H" + h.Index; h.Start = "00:00:00"; h.End = "23:59:00"; h.StartDay = "12/2" + i + "/2024"; h.EndDay = "12/2" + (i + 1) + "/2024";
            }
            WeeklyEventPresenter w = new WeeklyEventPresenter { Reg = 1001, Days = "SWR", Start = "06:30:00", End = "18:15:00", Name = "Lights" };
            w.On = 12.5; w.Off = 0.25;
            // The holiday at position 1 has Index 2, which is why the round trip later expects
            // Exclude "2".
            w.AddHoliday.Execute(s.Holidays[1]);
            s.WeeklyEvents.Add(w);
            OneTimeEventPresenter o = new OneTimeEventPresenter { Reg = 5, StartDate = "03/15/2025", Start = "08:00:00", EndDate = "03/16/2025", End = "09:00:00", Name = "Once" };
            o.On = 7; o.Off = 3;
            s.OneTimeEvents.Add(o);
            s.SchedulerControl.DynamicSchedulerEnabled = true;
            return main;
        }

        private static void AssertSameSchedule(ScheduleFile a, ScheduleFile b)
        {
            // Comparing serialized text checks every written field as well as the order of items
            // in each list.
            Assert.Equal(a.Holidays.Select(h => h.XElementHoliday.ToString()), b.Holidays.Select(h => h.XElementHoliday.ToString()));
            Assert.Equal(a.WeeklyEvents.Select(e => e.XElementWeeklyEventPresenter.ToString()), b.WeeklyEvents.Select(e => e.XElementWeeklyEventPresenter.ToString()));
            Assert.Equal(a.OneTimeEvents.Select(e => e.XElementOneTimeEventPresenter.ToString()), b.OneTimeEvents.Select(e => e.XElementOneTimeEventPresenter.ToString()));
        }

        [Fact]
        public void Schedule_RoundTripsThroughNewSchema()
        {
            ScheduleFile src = Filled().ScheduleFile;
            Schema.ConfigurationElm cfg = new Schema.ConfigurationElm();
            // The culture is switched to German so the export is shown not to format dates by the
            // current culture; finally restores it even if the assert throws.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { Assert.True(src.AddElementsToSchema(cfg)); }
            finally { CultureInfo.CurrentCulture = culture; }
            Assert.Equal("03/15/2025", cfg.Sched_Commands[0].Cmds[0].Startday);

            // Events on a register the model lacks are reported and left out.
            cfg.Sched_Events[0].Events.Add(new Schema.ConfigurationElm.Sched_EventsElm.Event_Elm { Reg = 9999, Start = "06:00:00", Days = "M", On = 1 });
            // Register 9999 does not exist in the model, so neither added entry should survive the
            // import.
            cfg.Sched_Commands[0].Cmds.Add(new Schema.ConfigurationElm.Sched_CommandsElm.CmdElm { Reg = 9999, Startday = "03/15/2025", Start = "08:00:00", On = 1 });
            ScheduleFile dst = new MainFile(IXNORIAPrefix.IXNORIA1000).ScheduleFile;
            var log = new RTUMapFileTests.Log();
            Assert.True(dst.LoadElementsFromNewSchema(cfg, log));
            // Only the tab-prefixed lines are checked: each bad entry is reported by its 1-based
            // position, second in its list, and one-time events are reported first.
            Assert.Equal(new[] { "\tOne time events 2 is invalid. ", "\tWeekly event 2 is invalid. " }, log.Where(l => l.StartsWith("\t")));
            AssertSameSchedule(src, dst);
            WeeklyEventPresenter w = dst.WeeklyEvents.Single();
            Assert.Equal(("SWR", "06:30:00", "18:15:00", 1001, 12.5, 0.25, "2"), (w.Days, w.Start, w.End, w.Reg, w.On, w.Off, w.Exclude));
            // The exclusion is relinked to dst's own Holiday object, not to a copy.
            Assert.Same(dst.Holidays[1], w.HolidaysInUse.Single());
            Assert.Equal((5, 7d, 3d), (dst.OneTimeEvents[0].Reg, dst.OneTimeEvents[0].On, dst.OneTimeEvents[0].Off));
            Assert.True(dst.SchedulerControl.DynamicSchedulerEnabled);
            // A null configuration returns false, and the next line shows the loaded weekly event
            // stays in place.
            Assert.False(dst.LoadElementsFromNewSchema(null));
            Assert.Single(dst.WeeklyEvents);
        }

        [Fact]
        public void ScheduledEventsOnly_ExportsAndImportsPlainXml()
        {
            ScheduleFile src = Filled().ScheduleFile;
            XElement[] parts = src.XElementScheduledEventsOnly;
            // The export is these three sections in this order and does not include scheduler
            // control.
            Assert.Equal(new[] { "sched_holidays", "sched_commands", "sched_events" }, parts.Select(p => p.Name.LocalName));

            ScheduleFile dst = new MainFile(IXNORIAPrefix.IXNORIA1000).ScheduleFile;
            // The result 3 matches the number of sections passed in, not the four items they hold
            // (two holidays and two events).
            Assert.Equal(3, dst.ExtractScheduledElementsOnly(new XElement("schedule", parts)));
            AssertSameSchedule(src, dst);
            // Dynamic scheduling was on in the source, but it is not carried by this export, so
            // the fresh file keeps it off.
            Assert.False(dst.SchedulerControl.DynamicSchedulerEnabled);
        }

        [Fact]
        public void Holidays_TakeLowestFreeIndexUpToMaxAndDeleteUnlinksEvents()
        {
            MainFile main = Filled();
            ScheduleFile s = main.ScheduleFile;
            Holiday second = s.Holidays[1];
            WeeklyEventPresenter w = s.WeeklyEvents[0];
            // Deleting Index 1 and then adding reuses the lowest free index, 1, and appends the
            // new holiday, so the order becomes 2, 1.
            Assert.True(s.DeleteHoliday(s.Holidays[0]));
            Assert.True(s.AddHoliday());
            Assert.Equal(new[] { 2, 1 }, s.Holidays.Select(h => h.Index));
            // Deleting a holiday removes it from every event that excluded it, and Exclude falls
            // back to "0".
            Assert.True(s.DeleteHoliday(second));
            Assert.Empty(w.HolidaysInUse);
            Assert.Equal("0", w.Exclude);
            // AddHoliday returns false once the limit is reached; indexes 1 to 20 then each appear
            // exactly once.
            while (s.AddHoliday()) { }
            Assert.Equal(ScheduleFile.MAX_NUM_HOLIDAYS, s.Holidays.Count);
            Assert.Equal(Enumerable.Range(1, 20), s.Holidays.Select(h => h.Index).OrderBy(i => i));
            // Adding and then removing the same holiday leaves the event with no exclusions.
            w.AddHoliday.Execute(s.Holidays[3]);
            w.RemoveHoliday.Execute(s.Holidays[3]);
            Assert.Empty(w.HolidaysInUse);
        }

        /// <summary>
        /// Each case is a bad register (too large or not a number), a malformed start time, or no
        /// start at all; the good event beside it shows the other attributes are enough.
        /// </summary>
        [Theory]
        [InlineData("reg=\"99999\" start=\"06:00:00\"")]
        [InlineData("reg=\"x\" start=\"06:00:00\"")]
        [InlineData("reg=\"5\" start=\"25:00\"")]
        [InlineData("reg=\"5\"")]
        public void WeeklyEvent_WithBadRegisterOrTimeIsNotInUse(string attributes)
        {
            // A MainFile is created and discarded before the presenters are built, as in the other
            // standalone presenter tests.
            new MainFile(IXNORIAPrefix.IXNORIA1000);
            XElement good = XElement.Parse("<event reg=\"5\" start=\"06:00:00\" end=\"07:00:00\" days=\"M\" on=\"1\" off=\"0\"/>");
            Assert.True(new WeeklyEventPresenter(good).InUse);
            XElement bad = XElement.Parse("<event " + attributes + " days=\"M\" on=\"1\" off=\"0\"/>");
            Assert.False(new WeeklyEventPresenter(bad).InUse);
        }

        [Fact]
        public void WeeklyEvent_EndBeforeStartIsAnError()
        {
            new MainFile(IXNORIAPrefix.IXNORIA1000);
            WeeklyEventPresenter w = new WeeklyEventPresenter { Reg = 5, Start = "08:00:00", End = "09:00:00" };
            // An end of 07:00 before the 08:00 start reports an error on EndTOD, and 10:00 clears
            // it, so GetErrors returns null.
            w.EndTOD = new TimeSpan(7, 0, 0);
            Assert.NotNull(w.GetErrors("EndTOD"));
            w.EndTOD = new TimeSpan(10, 0, 0);
            Assert.Null(w.GetErrors("EndTOD"));
        }
    }
}

/*
 * Checks one text-helper object across five areas: RTF-to-HTML conversion, HTML stripping and
 * rewriting, replacing inline image sources with content ids, the recurrence descriptions set on
 * appointments and tasks, and file name cleanup. Each fact calls the helper directly and compares
 * its output with literal expected strings. The recurrence fact mutates one shared monthly pattern
 * step by step, so its assertions depend on the order they run in.
 */
using System;
using System.Collections;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using Xunit;

public class TextTests
{
    /// <summary>
    /// xUnit creates a new class instance for every fact, so no test sees another's manipulator; it
    /// is built with a null argument and only its text helpers are called.
    /// </summary>
    private readonly MailManipulator m_objManipulator = new MailManipulator(null);

    [Fact]
    public void RtfConvertsToHtmlWithItsTextAndBold()
    {
        // In RTF a control word swallows one following space, so "\b bold\b0  text." leaves "bold"
        // between the switches and " text." after, giving "Plain <strong>bold</strong> text.".
        string strHtml = m_objManipulator.convertRTF_To_HTML(@"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0 Plain \b bold\b0  text.}");

        Assert.Contains("Plain <strong>bold</strong> text.", strHtml);
    }

    [Fact]
    public void EmptyRtfGivesWhatTheAsposeFallbackGives()
    {
        // On empty input the main converter must match the fallback converter's result, and both
        // must be the empty string.
        Assert.Equal(m_objManipulator.Convert_RTF_to_HTML_UsingAspose(""), m_objManipulator.convertRTF_To_HTML(""));
        Assert.Equal(string.Empty, m_objManipulator.convertRTF_To_HTML(""));
    }

    [Fact]
    public void HtmlHelpersStripRewriteAndLinkInlineImages()
    {
        string strPage = "<html><head><style>@font-face { font-family: Calibri; }</style></head><body><p>First para</p><p>Second<br />line</p></body></html>";
        // The @font-face rule inside the style block must not reach the output, and paragraph and
        // line breaks each become a space, so the text is "First para Second line".
        Assert.Equal("First para Second line", m_objManipulator.StripHTML(strPage).Trim());
        // A paragraph holding only &nbsp; collapses to a single <br /> between its neighbours.
        Assert.Equal("<p>a</p><br /><p>b</p>", m_objManipulator.RemoveAlternativeLines("<p>a</p><p>&nbsp;</p><p>b</p>"));

        string strBody = "<p><img src=\"one.png\" alt=\"1\"><img src=\"two.png\"></p>";
        // Keys 0 and 1 give content ids in the order the img tags appear; each tag is rewritten
        // whole, which drops its alt attribute.
        Hashtable objIds = new Hashtable { { 0, "first@id" }, { 1, "second@id" } };
        m_objManipulator.parseImgTagForInlineImages(ref strBody, ref objIds);
        Assert.Equal("<p><img src= \"cid:first@id\"><img src= \"cid:second@id\"></p>", strBody);

        // Both tags share one source yet receive different ids, so ids follow tag position rather
        // than the src value.
        strBody = "<img src=\"same.png\"><img src=\"same.png\">";
        m_objManipulator.parseImgTagForInlineImages(ref strBody, ref objIds);
        Assert.Equal("<img src= \"cid:first@id\"><img src= \"cid:second@id\">", strBody);
        // Style and script contents are removed, the pipe survives, and the CRLF becomes one
        // space.
        Assert.Equal("Text a | b next line", m_objManipulator.StripHTML("<style>p { color: red; }</style><script>var x = 1;</script><p>Text a | b\r\nnext line</p>").Trim());
    }

    [Fact]
    public void RecurrenceTextDescribesDailyWeeklyAndMonthlyPatterns()
    {
        DateTime dtStart = new DateTime(2026, 1, 5, 9, 0, 0), dtEnd = new DateTime(2026, 1, 5, 9, 30, 0);
        DateTime dtUntil = new DateTime(2026, 3, 1);
        // Times and dates are formatted with the machine's current culture, so the expected
        // strings follow the same formatting.
        string strTime = dtStart.ToShortTimeString() + " - " + dtEnd.ToShortTimeString();

        AppointmentItem objDaily = new AppointmentItem
        {
            Start = dtStart, End = dtEnd,
            RecurrenceObject = new Recurrence { RecurrencePattern = RecurrencePatternType.Daily, RecurrenceStartDate = dtStart, RecurrenceEndDate = dtUntil, DailyRecurrence = new Daily { Interval = 2 } }
        };
        m_objManipulator.SetRecurrenceString(ref objDaily);
        // Interval 2 with an end date gives the "Every 2 day(s) effective ... valid until ..."
        // form.
        Assert.Equal("Every 2 day(s) effective " + dtStart.ToShortDateString() + " valid until " + dtUntil.ToShortDateString() + "; " + strTime, objDaily.RecurrenceString);

        // Declared as object so the object-typed overload is exercised; its text lands in
        // TaskItem.Recurrence.
        object objTask = new TaskItem
        {
            StartDate = dtStart, EndDate = dtEnd,
            ObjectRecurrence = new Recurrence { RecurrencePattern = RecurrencePatternType.Weekly, RecurrenceStartDate = dtStart, WeeklyRecurrence = new Weekly { Interval = 1, NoEndDate = true, WeekDays = "1;3" } }
        };
        m_objManipulator.SetRecurrenceString(ref objTask);
        Assert.Equal("Every incoming or sent; Start: " + dtStart.ToShortDateString() + "; " + strTime, ((TaskItem)objTask).Recurrence);

        AppointmentItem objMonthly = new AppointmentItem
        {
            Start = dtStart, End = dtEnd,
            RecurrenceObject = new Recurrence { RecurrencePattern = RecurrencePatternType.Monthly, RecurrenceStartDate = dtStart, MonthlyRecurrence = new Monthly { Interval = 1, NoEndDate = true, DayOfMonth = 15 } }
        };
        m_objManipulator.SetRecurrenceString(ref objMonthly);
        // With no sub-type set, DayOfMonth 15 gives the "Day 15 of every month Start:" form.
        Assert.Equal("Day 15 of every month Start: " + dtStart.ToShortDateString() + "; " + strTime, objMonthly.RecurrenceString);

        // objDay is shared by reference; each later step mutates it and re-renders the same
        // appointment.
        Monthly objDay = new Monthly { Interval = 2, NoEndDate = true, RecSubType = RecSubType.Specific_Day, Week = 2, Week_Day = "a.1" };
        objMonthly.RecurrenceObject.MonthlyRecurrence = objDay;
        m_objManipulator.SetRecurrenceString(ref objMonthly);
        // Rendering also fills RepeatforUnit on the pattern as a side effect.
        Assert.Equal("ext", objDay.RepeatforUnit);
        Assert.Equal("The ext incoming of every 2 month(s) effective " + dtStart.ToShortDateString() + "; " + strTime, objMonthly.RecurrenceString);

        objDay.Interval = 1;
        m_objManipulator.SetRecurrenceString(ref objMonthly);
        // Interval 1 changes "every 2 month(s) effective" to "every month from".
        Assert.Equal("The ext incoming of every month from " + dtStart.ToShortDateString() + "; " + strTime, objMonthly.RecurrenceString);

        objDay.NoEndDate = false;
        objMonthly.RecurrenceObject.RecurrenceEndDate = dtUntil;
        string strValid = "effective " + dtStart.ToShortDateString() + " valid until " + dtUntil.ToShortDateString() + "; " + strTime;
        m_objManipulator.SetRecurrenceString(ref objMonthly);
        // Clearing NoEndDate and setting an end date switches to the shared "effective ... valid
        // until ..." ending.
        Assert.Equal("The ext incoming of every month " + strValid, objMonthly.RecurrenceString);

        objDay.Week_Day = "a.6;b.0";
        m_objManipulator.SetRecurrenceString(ref objMonthly);
        // Two Week_Day entries change the middle word of the description.
        Assert.Equal("The ext mixednotsp of every month " + strValid, objMonthly.RecurrenceString);

        objDay.RecSubType = RecSubType.Specific_Date;
        objDay.DayOfMonth = 15;
        m_objManipulator.SetRecurrenceString(ref objMonthly);
        // Specific_Date returns to the "Day 15" form but keeps the validity ending.
        Assert.Equal("Day 15 of every month " + strValid, objMonthly.RecurrenceString);
    }

    [Fact]
    public void NameHelpersAddImageExtensionsAndCleanNames()
    {
        // A name without an extension gets one derived from the bytes, in the casing shown.
        Assert.Equal("logo.Png", m_objManipulator.GetFileExtensionFromByteArray(TestFiles.Png(), "logo"));
        // An existing extension is kept even when the bytes suggest another.
        Assert.Equal("logo.gif", m_objManipulator.GetFileExtensionFromByteArray(TestFiles.Png(), "logo.gif"));
        Assert.Equal("a_b.txt", m_objManipulator.RemoveInvalidCharsFromFileName("a/b.txt"));
        // A 300-character name is cut to 250 characters.
        Assert.Equal(250, m_objManipulator.RemoveInvalidCharsFromFileName(new string('x', 300)).Length);
    }
}

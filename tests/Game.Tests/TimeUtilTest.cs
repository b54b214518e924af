/*
 * Checks TimeUtil's duration formatting by comparing fixed inputs with exact expected strings.
 */
using NorvaDex.Utils;
using Xunit;

public class TimeUtilTest
{
    [Fact]
    public void FormatsMillisecondsAndHours()
    {
        // 65432 ms is 1 min 5.432 s, so with one fraction digit only the 4 is kept.
        Assert.Equal("01:05:4", TimeUtil.FormatMilliSecondsToString(65432, 1));
        Assert.Equal("01:05:43", TimeUtil.FormatMilliSecondsToString(65432));
        Assert.Equal("00:01:07", TimeUtil.FormatMilliSecondsToString(1075));
        Assert.Equal("00:00:005", TimeUtil.FormatMilliSecondsToString(5, 3));
        Assert.Equal("1:02:05", TimeUtil.FormatSecondToString(3725));
        // With false, 3725432 ms is shown as 62 minutes and has no hour field.
        Assert.Equal("62:05:432", TimeUtil.FormatMilliSecondsToString(3725432, 3, false));
    }
}

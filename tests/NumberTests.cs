/*
 * Checks Khmer-digit conversion of 1209 and comma grouping of thousands in
 * NumberUtils.FormatNumber.
 */
using Xunit;

// The number helpers.
public class NumberTests
{
    [Fact]
    public void KhmerDigitsAndThousandsGroups() => Fresh.Run(static () =>
    {
        Assert.Equal("១២០៩", APT_NumberUtils.KhmerNumberFrom(1209));
        Assert.Equal("1,000,000", NumberUtils.FormatNumber(1000000));
    });
}

/*
 * Pins down the seller library's helpers with fixed inputs and exact expected outputs: URL
 * parsing, regex extraction, DES encryption, license checks, text, SQL-literal and file utilities,
 * and image scaling. The file and image tests create their own temporary files and delete them.
 * The assembly attribute stops xUnit from running test classes side by side, and the license test
 * writes a static field of AppEnvironment.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Taobao.Seller;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HelperTests
{
    [Fact]
    public void ItemUrlParserReadsIdsTagsAndCategories()
    {
        ItemUrlParser parser = new ItemUrlParser();
        // Three URL shapes: the id comes from item.id=, from id=, or from the path segment after
        // -db1-.
        Assert.Equal("123", parser.GetItemId("http://item.taobao.com/auction/item_detail.jhtml?item.id=123&x=1"));
        Assert.Equal("456", parser.GetItemId("http://sell.taobao.com/auction/publish/edit.htm?id=456&db=1"));
        Assert.Equal("789", parser.GetItemId("http://item.taobao.com/auction/item_detail-db1-789.jhtml"));
        // The tag is 0db1 whether the path reads db1 or just 1, and 2 gives 0db2.
        Assert.Equal("0db1", parser.GetDatabaseTag("http://item.taobao.com/auction/item_detail-db1-789.jhtml"));
        Assert.Equal("0db1", parser.GetDatabaseTag("http://item.taobao.com/auction/item_detail-1-789.htm"));
        Assert.Equal("0db2", parser.GetDatabaseTag("http://item.taobao.com/auction/item_detail-2-789.htm"));
        // Category ids come from catId on list pages and from scid on shop pages.
        Assert.Equal("50", parser.GetCategoryId("http://list.taobao.com/browse.htm?catId=50&s=1"));
        Assert.Equal("7", parser.GetCategoryId("http://shop.taobao.com/list.htm?scid=7&s=1"));
    }

    [Fact]
    public void ParseContextMatchesGroupsIgnoringCase()
    {
        // The pattern names only lowercase letters, yet B=2 is the second result, so matching
        // ignores case; each result is a GroupCollection read by group name.
        ArrayList pairs = ParseContext.GetHandleGroupResult("a=1;B=2", "(?<k>[a-z])=(?<v>\\d)");
        Assert.Equal(2, pairs.Count);
        Assert.Equal("B", ((GroupCollection)pairs[1])["k"].ToString());
        // This gives group 1 of the first match (x from the uppercase TD cell, not y), and an
        // empty string rather than null when nothing matches.
        Assert.Equal("x", ParseContext.GetHandleGroupResultValue("<TD>x</TD><td>y</td>", "<td>(?<1>.+?)</td>"));
        Assert.Equal("", ParseContext.GetHandleGroupResultValue("none", "<td>(?<1>.+?)</td>"));
        Assert.Equal(new ArrayList { "<b>1</b>", "<b>2</b>" }, ParseContext.GetHandleResult("<b>1</b><b>2</b>", "<b>.</b>"));
        // Only the li inside the ul range is searched, so the li after it adds nothing.
        Assert.Single(ParseContext.GetHandleGroupResultByRange("<ul><li>a</li></ul><li>b</li>", "<ul>.+?</ul>", "<li>(?<v>.)</li>"));
        Assert.Equal("5", ParseContext.GetKeyWord("id=5", "id=(?<n>\\d)", "n"));
        Assert.Equal("", ParseContext.GetKeyWord("none", "id=(?<n>\\d)", "n"));
    }

    [Fact]
    public void EncryptDecryptRoundTripsAndRefusesWrongKey()
    {
        // Text encrypted with a key decrypts with that key, and the overloads without a key
        // round-trip on their own. Decrypting with another key must throw CryptographicException
        // or a subtype, which ThrowsAny accepts.
        string secret = EncryptDecrypt.DESEncrypt("淘宝 seller 2026", "k1");
        Assert.NotEqual("淘宝 seller 2026", secret);
        Assert.Equal("淘宝 seller 2026", EncryptDecrypt.DESDecrypt(secret, "k1"));
        Assert.Equal("plain", EncryptDecrypt.DESDecrypt(EncryptDecrypt.DESEncrypt("plain")));
        Assert.ThrowsAny<CryptographicException>(() => EncryptDecrypt.DESDecrypt(secret, "other"));
    }

    [Fact]
    public void LicenseIsRefusedWithoutFileOrOutsideItsDates()
    {
        // This expects no license file to be present when the tests run.
        Assert.False(LicenseManager.IsLicensed());
        Assert.Null(LicenseManager.LoadLicense());
        // All four windows must be refused: one already over, one starting five days from now, one
        // whose start is not a date and one whose end is not a date.
        string[] windows = { "2020-01-01|2020-12-31", DateTime.Now.AddDays(5).ToString("yyyy-MM-dd") + "|2099-01-01", "soon|2099-01-01", "2020-01-01|never" };
        foreach (string window in windows)
        {
            string[] dates = window.Split('|');
            LicenseInfo info = LicenseManager.ParseLicense("<SoftCode>S</SoftCode><CreateDate>" + dates[0] + "</CreateDate><EndDate>" + dates[1] + "</EndDate>");
            Assert.Equal(dates[1], info.f);
            AppEnvironment.d = true;
            Assert.False(LicenseManager.CheckLicense(info));
            Assert.False(AppEnvironment.d);
        }
    }

    [Fact]
    public void UtilTextAndCheckHelpers()
    {
        // When one string is a prefix of the other, the longer one is greater, so abc against ab
        // gives 1.
        Assert.Equal(-1, Util.CompareStr("abc", "abd"));
        Assert.Equal(0, Util.CompareStr("abc", "abc"));
        Assert.Equal(1, Util.CompareStr("abd", "abc"));
        Assert.Equal(1, Util.CompareStr("abc", "ab"));
        Assert.Equal("ab", Util.DeleteEnter("a\r\nb"));
        // Words to remove are separated by $ and removed as plain text; (新款) is matched literally,
        // not as a regex group that would leave () behind.
        Assert.Equal("ab", Util.DeleteSpecWord("广告a特价b", "广告$特价"));
        Assert.Equal("T恤包邮", Util.DeleteSpecWord("T恤(新款)包邮", "(新款)"));
        // The length is not a character count: 4 keeps two of the three characters and 6 keeps all
        // three.
        Assert.Equal("淘宝", Util.GetPartWord("淘宝网", 4));
        Assert.Equal("淘宝网", Util.GetPartWord("淘宝网", 6));
        // The quotient is rounded up: 10 over 3 gives 4, while 9 over 3 divides exactly and gives
        // 3.
        Assert.Equal(4, Util.GetMultiple(10, 3));
        Assert.Equal(3, Util.GetMultiple(9, 3));
        Assert.True(Util.IsNumeric("12.5"));
        Assert.False(Util.IsNumeric("12a"));
        Assert.True(Util.IsNull(""));
        Assert.True(Util.IsNull(DateTime.MinValue));
        Assert.False(Util.IsNull("x"));
        // The entity &amp; is expected to become &.
        Assert.Equal("a&b", Util.UrlDecode("a&amp;b"));
        // The expected text starts just after the < of the opening body tag and ends just before
        // body> in the closing tag.
        Assert.Equal("body>x</", Util.GetBodyContext("<html><body>x</body></html>"));
        Assert.False(Util.UserValidCheck("DemoValidCode2006", "ABCDEFGHIJKLMNOPQRST", "ABCDEFGHIJKLMNOPQRST"));
    }

    [Fact]
    public void UtilSqlLiterals()
    {
        // The value is trimmed and each single quote is doubled; null gives an empty string.
        Assert.Equal("O''Brien", Util.FormatSql(" O'Brien "));
        Assert.Equal("", Util.FormatSql(null));
        Assert.Equal("'x'", Util.FormatSqlParamter("x"));
        // An empty string stays empty instead of becoming two quotes.
        Assert.Equal("", Util.FormatSqlParamter(""));
        // True keeps hours and minutes, false keeps only the date; both results are quoted.
        Assert.Equal("'2026-12-18 14:30'", Util.FormatSqlParamter(new DateTime(2026, 12, 18, 14, 30, 0), true));
        Assert.Equal("'2026-12-18'", Util.FormatSqlParamter(new DateTime(2026, 12, 18, 14, 30, 0), false));
    }

    [Fact]
    public void UtilFileHelpers()
    {
        Assert.Equal("b.txt", Util.GetFileName(@"C:\a\b.txt"));
        Assert.Equal(@"C:\a", Util.GetFilePath(@"C:\a\b.txt"));
        string file = Path.GetTempFileName();
        Util.WriteFileContext(file, "宝贝描述", 936);
        // Each of the four characters takes two bytes in code page 936, so the file holds 8 bytes
        // and no byte-order mark.
        Assert.Equal(8, new FileInfo(file).Length);
        Assert.Equal("宝贝描述", Util.GetFileContext(file, 936));
        File.Delete(file);
    }

    [Fact]
    public void CreateSmallImageScalesOnlyWideImages()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        using (Bitmap big = new Bitmap(800, 600))
        {
            big.Save(Path.Combine(dir, "big.png"));
        }
        using (Bitmap narrow = new Bitmap(300, 200))
        {
            narrow.Save(Path.Combine(dir, "narrow.png"));
        }
        // A scale of 0.5 takes 800 by 600 to 400 by 300, while the 300-wide image produces no
        // output file.
        Util.CreateSmallImage(Path.Combine(dir, "big.png"), Path.Combine(dir, "small.gif"), 0.5);
        Util.CreateSmallImage(Path.Combine(dir, "narrow.png"), Path.Combine(dir, "narrow.gif"), 0.5);
        using (Bitmap small = new Bitmap(Path.Combine(dir, "small.gif")))
        {
            Assert.Equal(new Size(400, 300), small.Size);
        }
        Assert.False(File.Exists(Path.Combine(dir, "narrow.gif")));
        Directory.Delete(dir, true);
    }
}

/*
 * Exercises PageFetcher's upload, SOAP and download calls against a Loopback server, which answers
 * with fixed bytes and a status code and keeps what it received. Each test sends one request
 * through PageFetcher, then reads the received body and headers back through server.Served(),
 * server.Request and server.Body. The upload tests match exact CRLF-separated multipart fragments,
 * so any change to the part framing inside a part breaks them.
 */
using System.IO;
using System.Net;
using System.Text;
using Taobao.Seller;
using Xunit;

public class PageFetcherTests
{
    /// <summary>
    /// Writes the text to a fixed name in the temp folder and returns the full path; a later call
    /// with the same name overwrites it, and this helper never deletes it.
    /// </summary>
    private static string TempFile(string name, string text)
    {
        string path = Path.Combine(Path.GetTempPath(), name);
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void UploadImageSendsSessionAndFile()
    {
        // The reply is UTF-8 and this fetcher is given no charset, so the equality check shows
        // that its default decoding reads UTF-8.
        using (Loopback server = new Loopback(Encoding.UTF8.GetBytes("上传成功")))
        {
            // The file on disk and the filename sent differ: the part's filename comes from the
            // third argument, and the session value S1 goes out as a field named id.
            string reply = new PageFetcher().UploadImage(server.Url + "upload", TempFile("pic.jpg", "JPEGDATA"), "宝贝.jpg", "S1");
            Assert.Equal("上传成功", reply);
            string body = server.Served().Body;
            Assert.StartsWith("multipart/form-data; boundary=", server.Request.ContentType);
            Assert.Contains("name=\"id\"\r\n\r\nS1\r\n", body);
            Assert.Contains("name=\"image\";filename=\"宝贝.jpg\"", body);
            Assert.Contains("\r\n\r\nJPEGDATA\r\n", body);
        }
    }

    [Fact]
    public void UploadItemImagesSendsFilesAndCleanedFieldsOnce()
    {
        PageFetcher fetcher = new PageFetcher();
        // The reply below is encoded with code page 936 to match the gb2312 charset set here, so
        // it only compares equal if the fetcher decodes with that charset.
        fetcher.SetCharset("gb2312");
        using (Loopback server = new Loopback(Encoding.GetEncoding(936).GetBytes("发布成功")))
        {
            fetcher.AddFilePath("pic1", TempFile("item1.jpg", "IMG1"));
            // A path that does not exist still yields a part, with the path as its filename and an
            // empty body, as the pic2 assertion checks.
            fetcher.AddFilePath("pic2", "missing");
            // Field names are rewritten on sending: title_N03 goes out as title and cidiiold as
            // cid, while num_iid passes through unchanged.
            fetcher.AddFormField("title_N03", "书");
            fetcher.AddFormField("num_iid", "5");
            fetcher.AddFormField("cidiiold", "7");
            Assert.Equal("发布成功", fetcher.UploadItemImages(server.Url + "publish"));
            string body = server.Served().Body;
            Assert.Contains("name=\"pic1\";filename=\"" + Path.Combine(Path.GetTempPath(), "item1.jpg") + "\"\r\nContent-Type: image/pjpeg\r\n\r\nIMG1\r\n", body);
            Assert.Contains("name=\"pic2\";filename=\"missing\"\r\nContent-Type: image/pjpeg\r\n\r\n\r\n", body);
            Assert.Contains("name=\"title\"\r\n\r\n书\r\n", body);
            Assert.Contains("name=\"num_iid\"\r\n\r\n5\r\n", body);
            Assert.Contains("name=\"cid\"\r\n\r\n7\r\n", body);
        }
        // A second upload on the same fetcher sends no named parts, which shows that the files and
        // fields added above are used for one send only.
        using (Loopback again = new Loopback(new byte[0]))
        {
            fetcher.UploadItemImages(again.Url);
            Assert.DoesNotContain("name=", again.Served().Body);
        }
    }

    [Fact]
    public void PostSoapRequestPostsXmlWithAddedHeaders()
    {
        using (Loopback server = new Loopback(Encoding.UTF8.GetBytes("<ok>是</ok>")))
        {
            PageFetcher fetcher = new PageFetcher();
            // A header added with AddHeader travels alongside the SOAPAction header that the SOAP
            // post sets itself.
            fetcher.AddHeader("X-Shop", "17");
            Assert.Equal("<ok>是</ok>", fetcher.PostSoapRequest(server.Url + "soap", "<q>商品</q>"));
            server.Served();
            Assert.Equal("text/xml; charset=utf-8", server.Request.ContentType);
            Assert.NotNull(server.Request.Headers["SOAPAction"]);
            Assert.Equal("17", server.Request.Headers["X-Shop"]);
            // The XML arrives as the raw request body, not as a form field.
            Assert.Equal("<q>商品</q>", server.Body);
        }
    }

    [Fact]
    public void DownloadFileSavesTheReplyOrThrows()
    {
        string path = Path.Combine(Path.GetTempPath(), "download.bin");
        using (Loopback server = new Loopback(new byte[] { 1, 2, 3, 0, 255 }))
        {
            new PageFetcher().DownloadFile(server.Url + "f.bin", path);
            Assert.Equal(new byte[] { 1, 2, 3, 0, 255 }, File.ReadAllBytes(path));
        }
        // A 404 reply must surface as WebException from both PageFetcher.DownloadFile and
        // Util.DownloadFile.
        using (Loopback server = new Loopback(new byte[0], 404))
        {
            Assert.Throws<WebException>(() => new PageFetcher().DownloadFile(server.Url + "gone.jpg", path));
        }
        using (Loopback server = new Loopback(new byte[0], 404))
        {
            Assert.Throws<WebException>(() => Util.DownloadFile(server.Url + "gone.jpg", path));
        }
    }
}

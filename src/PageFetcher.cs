/*
 * Holds one HTTP client session over HttpWebRequest: a cookie container, extra headers, a proxy,
 * charsets and pending multipart fields and files live on the instance and are applied to each
 * request. GetPageText issues GETs with gzip decoding, GetHtml posts form data, UploadImage and
 * UploadItemImages post multipart bodies, PostSoapRequest posts XML and DownloadFile streams to
 * disk. Cookies from every response except DownloadFile's are added back to the container, so
 * later calls carry the session. SetCharset must run before GetPageText, GetHtml or
 * UploadItemImages, which look up the stored charset by name.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Taobao.Seller
{
	public class PageFetcher
	{
		/// <summary>
		/// Default multipart separator; UploadImage and UploadItemImages overwrite it on the
		/// instance before building their bodies.
		/// </summary>
		private string boundary = "---------------------------7d8a92c90bb2";
		/// <summary>
		/// Semicolon-separated name=value text that ParseCookieHeader turns into cookies.
		/// </summary>
		public string CookieHeader;
		/// <summary>
		/// Charset name used to decode GET and multipart responses and to encode GetHtml bodies;
		/// set by SetCharset.
		/// </summary>
		private string encoding;
		/// <summary>
		/// Shared by every request from this instance; SetCookies replaces it as a whole rather
		/// than merging.
		/// </summary>
		private CookieContainer http_cookie = new CookieContainer();
		/// <summary>
		/// Null leaves each request on its default proxy.
		/// </summary>
		private string proxyUrl = null;
		/// <summary>
		/// Final address after redirects of the last GetPageText or UploadItemImages request,
		/// written in finally so it is set even when the request fails.
		/// </summary>
		public string LastUrl;
		/// <summary>
		/// Charset for decoding GetHtml responses; SetCharset sets it together with encoding,
		/// SetFormCharset sets it alone.
		/// </summary>
		private string responseVaryEncoding;
		/// <summary>
		/// Milliseconds, used only by GetPageText; the POST methods use a fixed 120000.
		/// </summary>
		public int Timeout = 40000;
		/// <summary>
		/// Added to every request except DownloadFile's in addition to the fixed headers.
		/// </summary>
		private NameValueCollection headerCollection = new NameValueCollection();
		/// <summary>
		/// Entries are "fieldName@localPath" strings, split on '@' when UploadItemImages sends
		/// them.
		/// </summary>
		private ArrayList uploadFilesList = new ArrayList();
		private NameValueCollection uploadRequestCollection = new NameValueCollection();
		public bool AcceptGzip = true;
		public string Referer;
		/// <summary>
		/// Static, so the count is shared by all instances.
		/// </summary>
		private static int requestCount;

		//取得cookies
		public CookieContainer GetCookieCopy()
		{
			// Only cookies for two fixed hosts are copied into the new container; cookies for any
			// other host are left out.
			CookieContainer cc = new CookieContainer();
			cc.Add(this.http_cookie.GetCookies(new Uri("http://imgup.mall.baidu.com")));
			cc.Add(this.http_cookie.GetCookies(new Uri("http://youa.baidu.com")));
			return cc;
		}

		public void AddFilePath(string sFileName, string sLocal)
		{
			this.uploadFilesList.Add(sFileName + "@" + sLocal);
		}

		public string GetPageText(string sUrl)
		{
			HttpWebRequest req = null;
			HttpWebResponse rsp = null;
			Stream stream = null;
			StreamReader stream1 = null;
			try
			{
				req = (HttpWebRequest) WebRequest.Create(sUrl);
				// A proxy is applied only when the address is set and not empty.
				if ((this.proxyUrl != null) && (this.proxyUrl != ""))
				{
					WebProxy proxy = new WebProxy();
					proxy.Address = new Uri(this.proxyUrl);
					req.Proxy = proxy;
				}
				req.ContentType = "application/x-www-form-urlencoded";
				req.Method = "GET";
				req.Timeout = this.Timeout;
				req.CookieContainer = this.http_cookie;
				req.AllowAutoRedirect = true;
				req.UserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; SV1; .NET CLR 2.0.50727; .NET CLR 1.1.4322)";
				// For URLs containing any of three substrings, the static counter advances and its
				// remainder mod 8 picks the user agent: remainders 0, 1, 2, 3 and 7 set one, and 4
				// to 6 keep the default set above. For example a count of 10 gives remainder 2.
				if ((((sUrl.IndexOf("amazon") > -1) || (sUrl.IndexOf("jd") > -1)) || (sUrl.IndexOf("bookuu") > -1)))
				{
					requestCount++;
					if ((requestCount%8) == 0)
					{
						req.UserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; SV1; .NET CLR 2.0.50727; .NET CLR 1.1.4322)";
					}
					else if ((requestCount%8) == 2)
					{
						req.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.1; SV1; .NET CLR 2.0.50727; .NET CLR 1.1.4322)";
					}
					else if ((requestCount%8) == 1)
					{
						req.UserAgent = "Mozilla/4.0 (compatible; MSIE 10.0; Windows NT 5.1; SV1; .NET CLR 2.0.50727; .NET CLR 1.1.4322)";
					}
					else if ((requestCount%8) == 3)
					{
						req.UserAgent = "Mozilla/5.0 (Windows NT 5.1; rv:24.0) Gecko/20100101 Firefox/24.0";
					}
					else if ((requestCount%8) == 7)
					{
						req.UserAgent = "Mozilla/5.0 (Windows NT 5.1; rv:24.0) Gecko/20100101 Firefox/24.0";
					}
				}
				// The counter is reset once it passes 50000 so it stays small.
				if (requestCount > 50000)
				{
					requestCount = 0;
				}
				req.Accept = "*/*";
				req.Headers.Add("Accept-Language", "zh-cn");
				// Extra headers are added after the fixed ones.
				req.Headers.Add(this.headerCollection);
				if (this.AcceptGzip)
				{
					req.Headers.Add("Accept-Encoding", "gzip, deflate");
				}
				// Accept is set twice; this later value is the one sent.
				req.Accept = "image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*";
				req.KeepAlive = false;
				if (this.Referer != null)
				{
					req.Referer = this.Referer;
				}
				rsp = (HttpWebResponse) req.GetResponse();
				this.http_cookie.Add(rsp.Cookies);
				// Only a response whose Content-Encoding is exactly "gzip" is buffered and
				// decompressed; any other encoding is read as plain text below.
				if (rsp.ContentEncoding.CompareTo("gzip") == 0)
				{
					stream = rsp.GetResponseStream();
					stream1 = new StreamReader(stream, Encoding.GetEncoding(936));
					MemoryStream memStrm1 = new MemoryStream();
					// The compressed body is copied in 20480-byte chunks into memory and rewound
					// before decompressing.
					int SIZE = 20480;
					byte[] bytes = new byte[SIZE];
					for (;;)
					{
						int len = stream.Read(bytes, 0, SIZE);
						if (len == 0)
						{
							break;
						}
						memStrm1.Write(bytes, 0, len);
					}
					memStrm1.Seek(0, SeekOrigin.Begin);
					GZipStream gzipStream = new GZipStream(memStrm1, CompressionMode.Decompress);
					// Decompressed text is decoded with the stored charset.
					StreamReader stream2 = new StreamReader(gzipStream, Encoding.GetEncoding(this.encoding));
					try
					{
						return stream2.ReadToEnd();
					}
					finally
					{
						if (stream2 != null)
						{
							stream2.Dispose();
						}
					}
				}
				stream = rsp.GetResponseStream();
				stream1 = new StreamReader(stream, Encoding.GetEncoding(this.encoding));
				return stream1.ReadToEnd();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				try
				{
					if (stream1 != null)
					{
						stream1.Close();
					}
					if (stream != null)
					{
						stream.Close();
					}
				}
				catch
				{
				}
				finally
				{
					if (rsp != null)
					{
						rsp.Close();
					}
					if (req != null)
					{
						// Address reflects any redirects followed, and the request is aborted once
						// the response has been read or has failed.
						this.LastUrl = req.Address.AbsoluteUri;
						req.Abort();
						req = null;
					}
				}
			}
		}

		public string UploadImage(string sUrl, string sFileName, string sRetainFileName, string sSessionId)
		{
			// A fresh boundary from the current tick count in hex replaces the instance's
			// boundary, which later requests through this instance then see.
			string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
			this.boundary = boundary;
			string returnStr = "";
			HttpWebRequest httpReq = (HttpWebRequest) WebRequest.Create(sUrl);
			// Only null is checked here, unlike GetPageText.
			if (this.proxyUrl != null)
			{
				WebProxy proxy = new WebProxy();
				proxy.Address = new Uri(this.proxyUrl);
				httpReq.Proxy = proxy;
			}
			httpReq.ContentType = "multipart/form-data; boundary=" + this.boundary;
			httpReq.Method = "POST";
			httpReq.Timeout = 120000;
			httpReq.CookieContainer = this.http_cookie;
			httpReq.AllowAutoRedirect = true;
			httpReq.UserAgent = "taobaoa Assistant V2.0";
			httpReq.Headers.Add(this.headerCollection);
			Stream reqStream = null;
			try
			{
				reqStream = httpReq.GetRequestStream();
				StringBuilder sb = new StringBuilder();
				// The body is two text parts, id and newGoods=true, then the file as the "image"
				// part under the retained name with a zip content type, then the closing
				// "--boundary--".
				sb.Append("--");
				sb.Append(this.boundary);
				sb.Append("\r\n");
				sb.Append("Content-Disposition: form-data; name=\"");
				sb.Append("id");
				sb.Append("\"\r\n\r\n");
				sb.Append(sSessionId);
				sb.Append("\r\n");
				sb.Append("--");
				sb.Append(this.boundary);
				sb.Append("\r\n");
				sb.Append("Content-Disposition: form-data; name=\"");
				sb.Append("newGoods");
				sb.Append("\"\r\n\r\n");
				sb.Append("true");
				sb.Append("\r\n");
				reqStream.Write(Encoding.UTF8.GetBytes(sb.ToString()), 0, Encoding.UTF8.GetBytes(sb.ToString()).Length);
				StringBuilder sb1 = new StringBuilder();
				// The whole file is read into memory before it is written to the request.
				FileStream fs = new FileStream(sFileName, FileMode.Open, FileAccess.Read);
				byte[] nbytes = new byte[fs.Length];
				fs.Read(nbytes, 0, (int) fs.Length);
				fs.Close();
				sb1.Append("--");
				sb1.Append(this.boundary);
				sb1.Append("\r\n");
				sb1.Append("Content-Disposition: form-data; name=\"");
				sb1.Append("image");
				sb1.Append("\";filename=\"");
				sb1.Append(sRetainFileName + "\"\r\nContent-Type: application/x-zip-compressed\r\n\r\n");
				reqStream.Write(Encoding.UTF8.GetBytes(sb1.ToString()), 0, Encoding.UTF8.GetBytes(sb1.ToString()).Length);
				reqStream.Write(nbytes, 0, nbytes.Length);
				reqStream.Write(Encoding.UTF8.GetBytes("\r\n"), 0, Encoding.UTF8.GetBytes("\r\n").Length);
				sb = new StringBuilder();
				sb.Append("--" + this.boundary + "--");
				reqStream.Write(Encoding.UTF8.GetBytes(sb.ToString()), 0, Encoding.UTF8.GetBytes(sb.ToString()).Length);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				reqStream.Close();
			}
			// The response is read as UTF-8 whatever charset is stored.
			HttpWebResponse rsqRsp = (HttpWebResponse) httpReq.GetResponse();
			this.http_cookie.Add(rsqRsp.Cookies);
			Stream readerStream = null;
			StreamReader rspReader = null;
			try
			{
				readerStream = rsqRsp.GetResponseStream();
				rspReader = new StreamReader(readerStream, Encoding.GetEncoding("utf-8"));
				returnStr = rspReader.ReadToEnd();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				rspReader.Close();
				readerStream.Close();
				rsqRsp.Close();
			}
			httpReq.Abort();
			httpReq = null;
			return returnStr;
		}

		public string GetProxyAddress()
		{
			return this.proxyUrl;
		}

		public string UploadItemImages(string sUrl)
		{
			// A fixed boundary is used here.
			this.boundary = "---------------------------7d825128e0542";
			string returnStr = "";
			HttpWebRequest httpReq = null;
			Stream reqStream = null;
			HttpWebResponse rsqRsp = null;
			Stream readerStream = null;
			StreamReader rspReader = null;
			try
			{
				httpReq = (HttpWebRequest) WebRequest.Create(sUrl);
				if (this.proxyUrl != null)
				{
					WebProxy proxy = new WebProxy();
					proxy.Address = new Uri(this.proxyUrl);
					httpReq.Proxy = proxy;
				}
				httpReq.ContentType = "multipart/form-data; boundary=" + this.boundary;
				httpReq.Method = "POST";
				httpReq.Timeout = 120000;
				httpReq.CookieContainer = this.http_cookie;
				httpReq.AllowAutoRedirect = true;
				httpReq.UserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; SV1; .NET CLR 2.0.50727; .NET CLR 1.1.4322)";
				httpReq.Accept = "image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*";
				httpReq.Headers.Add(this.headerCollection);
				if (this.Referer != null)
				{
					httpReq.Referer = this.Referer;
				}
				reqStream = httpReq.GetRequestStream();
				// Each queued file becomes a part named by its field name, with the full local
				// path as the filename and image/pjpeg as the type.
				for (int i = 0; i < this.uploadFilesList.Count; i++)
				{
					string[] fileInfo = this.uploadFilesList[i].ToString().Split(new char[]
					{
						'@'
					});
					string fileExt = new FileSystemHelper().GetExtension(fileInfo[1]);
					StringBuilder sb = new StringBuilder();
					sb.Append("--");
					sb.Append(this.boundary);
					sb.Append("\r\n");
					sb.Append("Content-Disposition: form-data; name=\"");
					sb.Append(fileInfo[0]);
					sb.Append("\";filename=\"");
					sb.Append(fileInfo[1] + "\"\r\nContent-Type: image/pjpeg\r\n\r\n");
					byte[] headBytes = Encoding.UTF8.GetBytes(sb.ToString());
					reqStream.Write(headBytes, 0, headBytes.Length);
					// File bytes are written only when the path has an extension and exists;
					// otherwise the part goes out empty.
					if (fileExt != "" && System.IO.File.Exists(fileInfo[1]))
					{
						FileStream fs = new FileStream(fileInfo[1], FileMode.Open, FileAccess.Read);
						byte[] nbytes = new byte[fs.Length];
						fs.Read(nbytes, 0, (int) fs.Length);
						fs.Close();
						reqStream.Write(nbytes, 0, nbytes.Length);
					}
					byte[] lineBytes = Encoding.UTF8.GetBytes("\r\n");
					reqStream.Write(lineBytes, 0, lineBytes.Length);
				}
				StringBuilder fields = new StringBuilder();
				// Form fields follow the files in the order they were added.
				for (int i = 0; i < this.uploadRequestCollection.Count; i++)
				{
					fields.Append("--");
					fields.Append(this.boundary);
					fields.Append("\r\n");
					fields.Append("Content-Disposition: form-data; name=\"");
					string fieldName = this.uploadRequestCollection.GetKey(i);
					// Suffixes _N01 to _N12 are stripped, so callers can add one field name
					// several times under distinct keys; NameValueCollection would otherwise merge
					// equal keys into one comma-joined value. For example "title_N03" is sent as
					// "title".
					for (int n = 1; n <= 12; n++)
					{
						fieldName = fieldName.Replace("_N" + n.ToString().PadLeft(2, '0'), "");
					}
					// Except for exactly num_iid or iid, the first "ii" followed by at least one
					// character is cut along with the rest; for example "size_iid3" becomes
					// "size_".
					if (fieldName.CompareTo("num_iid") != 0 && fieldName.CompareTo("iid") != 0)
					{
						fieldName = Regex.Replace(fieldName, "ii.+", "");
					}
					fields.Append(fieldName);
					fields.Append("\"\r\n\r\n");
					fields.Append(this.uploadRequestCollection.Get(i));
					fields.Append("\r\n");
				}
				fields.Append("--" + this.boundary + "--");
				byte[] fieldBytes = Encoding.UTF8.GetBytes(fields.ToString());
				reqStream.Write(fieldBytes, 0, fieldBytes.Length);
				rsqRsp = (HttpWebResponse) httpReq.GetResponse();
				this.http_cookie.Add(rsqRsp.Cookies);
				readerStream = rsqRsp.GetResponseStream();
				rspReader = new StreamReader(readerStream, Encoding.GetEncoding(this.encoding));
				returnStr = rspReader.ReadToEnd();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (reqStream != null)
				{
					reqStream.Close();
				}
				if (rspReader != null)
				{
					rspReader.Close();
				}
				if (readerStream != null)
				{
					readerStream.Close();
				}
				if (rsqRsp != null)
				{
					rsqRsp.Close();
				}
				if (httpReq != null)
				{
					this.LastUrl = httpReq.Address.AbsoluteUri;
					httpReq.Abort();
					httpReq = null;
				}
			}
			// Queued files and fields are cleared only after a successful send; an exception
			// leaves them queued until ClearPending.
			this.uploadFilesList.Clear();
			this.uploadRequestCollection.Clear();
			return returnStr;
		}

		public string PostSoapRequest(string sUrl, string content)
		{
			string returnStr = "";
			HttpWebRequest httpReq = (HttpWebRequest) WebRequest.Create(sUrl);
			if (this.proxyUrl != null)
			{
				WebProxy proxy = new WebProxy();
				proxy.Address = new Uri(this.proxyUrl);
				httpReq.Proxy = proxy;
			}
			httpReq.ContentType = "text/xml; charset=utf-8";
			httpReq.Method = "POST";
			httpReq.Timeout = 120000;
			httpReq.CookieContainer = this.http_cookie;
			httpReq.AllowAutoRedirect = true;
			httpReq.UserAgent = "VCSoapClient";
			httpReq.Accept = "text/xml, text/html, */*";
			// Adds an empty SOAPAction header.
			httpReq.Headers.Add("SOAPAction:");
			httpReq.Headers.Add(this.headerCollection);
			httpReq.KeepAlive = true;
			Stream reqStream = null;
			try
			{
				reqStream = httpReq.GetRequestStream();
				// The body is encoded as UTF-8, matching the declared content type, and the
				// response is read as UTF-8 too.
				reqStream.Write(Encoding.GetEncoding("utf-8").GetBytes(content), 0, Encoding.GetEncoding("utf-8").GetBytes(content).Length);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				reqStream.Close();
			}
			HttpWebResponse rsqRsp = (HttpWebResponse) httpReq.GetResponse();
			this.http_cookie.Add(rsqRsp.Cookies);
			Stream reader = null;
			StreamReader readrtmp = null;
			try
			{
				reader = rsqRsp.GetResponseStream();
				readrtmp = new StreamReader(reader, Encoding.GetEncoding("utf-8"));
				returnStr = readrtmp.ReadToEnd();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				readrtmp.Close();
				reader.Close();
				rsqRsp.Close();
			}
			httpReq.Abort();
			httpReq = null;
			return returnStr;
		}

		public void DownloadFile(string sUrl, string sLocalFile)
		{
			Stream fileStream = null;
			Stream responseStream = null;
			// No proxy, timeout or charset is applied here, and response cookies are not kept.
			HttpWebRequest httpReq = (HttpWebRequest) WebRequest.Create(sUrl);
			try
			{
				httpReq.CookieContainer = this.http_cookie;
				httpReq.Headers.Add(this.headerCollection);
				// The local file is created before the request is answered, so a failed download
				// leaves an empty or partial file behind.
				fileStream = System.IO.File.Create(sLocalFile);
				responseStream = httpReq.GetResponse().GetResponseStream();
				byte[] buffer = new byte[1024];
				int bytesRead;
				do
				{
					bytesRead = responseStream.Read(buffer, 0, buffer.Length);
					if (bytesRead > 0)
					{
						fileStream.Write(buffer, 0, bytesRead);
					}
				}
				while (bytesRead > 0);
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
				if (responseStream != null)
				{
					responseStream.Close();
				}
			}
		}

		/// <summary>
		/// Builds a new container from CookieHeader and installs it, so any cookies already held
		/// are dropped.
		/// </summary>
		public void ParseCookieHeader()
		{
			string[] listcook = this.CookieHeader.Split(new char[]
			{
				';'
			});
			//cookies容器
			CookieContainer container = new CookieContainer();
			for (int i = 0; i < listcook.Length; i++)
			{
				//获取cookiesarray中的cookies
				string[] cookirstr = listcook[i].Split(new char[]
				{
					'='
				});
				// Each cookie is added for both seller hosts; an entry with no '=' is skipped.
				if (cookirstr.Length == 2)
				{
					//将新的cookie 最为参数传递给cookies容器
					container.Add(new Uri("http://sell.taobao.com"), new System.Net.Cookie(cookirstr[0].Trim(), cookirstr[1].Trim()));
					container.Add(new Uri("http://sell.tmall.com"), new System.Net.Cookie(cookirstr[0].Trim(), cookirstr[1].Trim()));
				}
				else if (cookirstr.Length > 2)
				{
					string tmpvalue;
					int index = listcook[i].Trim().IndexOf("=");
					// When the value itself contains '=', everything after the first '=' is kept;
					// for example "t=a=b" gives name t and value "a=b".
					tmpvalue = listcook[i].Trim().Substring(index + 1, (listcook[i].Trim().Length - index) - 1);
					container.Add(new Uri("http://sell.taobao.com"), new System.Net.Cookie(cookirstr[0].Trim(), tmpvalue));
					container.Add(new Uri("http://sell.tmall.com"), new System.Net.Cookie(cookirstr[0].Trim(), tmpvalue));
				}
			}
			this.SetCookies(container);
		}

		public void SetCharset(string charset)
		{
			// Sets both the request charset and the response charset.
			this.responseVaryEncoding = charset;
			this.encoding = charset;
		}

		private byte[] EncodeString(string str, string encode)
		{
			return Encoding.GetEncoding(encode).GetBytes(str);
		}

		public string GetFormCharset() { return this.responseVaryEncoding; }

		public void SetProxyAddress(string proxyUrl)
		{
			this.proxyUrl = proxyUrl;
		}

		public void AddHeader(string sParameter, string sValue)
		{
			this.headerCollection.Add(sParameter, sValue);
		}

		public void ClearPending()
		{
			this.uploadRequestCollection.Clear();
			this.uploadFilesList.Clear();
		}

		/// <summary>
		/// Posts sPostData encoded with encoding and decodes the reply with responseVaryEncoding,
		/// so SetCharset("gb2312") followed by SetFormCharset("utf-8") sends gb2312 and reads
		/// utf-8.
		/// </summary>
		public string GetHtml(string url, string sPostData)
		{
			string returnStr = "";
			HttpWebRequest httpReq = (HttpWebRequest) WebRequest.Create(url);
			if (this.proxyUrl != null)
			{
				WebProxy proxy = new WebProxy();
				proxy.Address = new Uri(this.proxyUrl);
				httpReq.Proxy = proxy;
			}
			httpReq.ContentType = "application/x-www-form-urlencoded";
			httpReq.Method = "POST";
			httpReq.Timeout = 120000;
			httpReq.CookieContainer = this.http_cookie;
			httpReq.AllowAutoRedirect = true;
			httpReq.UserAgent = "Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; SV1; .NET CLR 2.0.50727; .NET CLR 1.1.4322)";
			httpReq.KeepAlive = true;
			httpReq.Accept = "image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*";
			httpReq.Headers.Add("Accept-Language", "zh-cn");
			httpReq.Headers.Add(this.headerCollection);
			if (this.Referer != null)
			{
				httpReq.Referer = this.Referer;
			}
			Stream reqStream = null;
			StreamWriter writer = null;
			try
			{
				reqStream = httpReq.GetRequestStream();
				writer = new StreamWriter(reqStream, Encoding.GetEncoding(this.encoding));
				writer.Write(sPostData);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				writer.Close();
				reqStream.Close();
			}
			HttpWebResponse rsqRsp = (HttpWebResponse) httpReq.GetResponse();
			this.http_cookie.Add(rsqRsp.Cookies);
			Stream readerStream = null;
			StreamReader rspReader = null;
			try
			{
				readerStream = rsqRsp.GetResponseStream();
				rspReader = new StreamReader(readerStream, Encoding.GetEncoding(this.responseVaryEncoding));
				returnStr = rspReader.ReadToEnd();
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				rspReader.Close();
				readerStream.Close();
				rsqRsp.Close();
			}
			httpReq.Abort();
			httpReq = null;
			return returnStr;
		}

		public void AddFormField(string sParameter, string sValue)
		{
			this.uploadRequestCollection.Add(sParameter, sValue);
		}

		public string GetPageCharset() { return this.encoding; }

		//定义新的http_cookie 变量为http的参数
		public void SetCookies(CookieContainer http_cookie)
		{
			// The container is taken by reference, so fetchers given the same container share its
			// cookies.
			this.http_cookie = http_cookie;
		}

		public void SetFormCharset(string charset)
		{
			this.responseVaryEncoding = charset;
		}
	}
}

/*
 * Static helpers used across the application: string comparison and byte-length truncation, file
 * reading, writing and downloading, image shrinking, SQL literal formatting, emptiness checks for
 * several types, WinForms list binding, launching URLs, and a machine code built from hardware
 * identifiers. The methods call each other only in a few places, as FormatSqlParamter does with
 * IsNull, and keep no shared state. Several return a neutral value on error, while others pass
 * exceptions to the caller, as noted at each method.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Data;
using System.Diagnostics;
using System.Collections;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;

namespace Taobao.Seller
{
    public class Util
    {
        /// <summary>
        /// 比较两个字符串（都包括中文在内） 返回0相等 -1 secondStr > firstStr 1 secondStr < firstStr
        /// </summary>
        /// <param name="firstStr"></param>
        /// <param name="secondStr"></param>
        /// <returns></returns>
        public static int CompareStr(string firstStr, string secondStr)
        {
            int i;

            // Runs over the trimmed length of firstStr but compares characters of the untrimmed
            // strings by UTF-16 code, so Chinese text orders by code point.
            for (i = 0; i < firstStr.Trim().Length; i++)
            {
                // A second string whose trimmed length is shorter makes the result 1 at once, e.g.
                // "abc" against "ab".
                if (secondStr.Trim().Length < firstStr.Trim().Length)
                {
                    return 1;
                }

                if (firstStr[i] > secondStr[i])
                {
                    return 1;
                }

                if (firstStr[i] < secondStr[i])
                {
                    return -1;
                }
            }

            // After the shared prefix matches, equal trimmed lengths give 0 and a longer secondStr
            // gives -1, e.g. "ab" against "abc".
            if (secondStr.Trim().Length == firstStr.Trim().Length)
            {
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// 从大图中根据比例生成小图
        /// </summary>
        /// <param name="bigImageFileName"></param>
        /// <param name="smallImageFileName"></param>
        /// <param name="scale"></param>
        public static void CreateSmallImage(string bigImageFileName, string smallImageFileName, double scale)
        {
            try
            {

                using (Bitmap fromImage = new Bitmap(bigImageFileName))
                {
                    // Images 400 pixels wide or narrower are left alone, and an existing target
                    // file is never overwritten.
                    if (fromImage.Width <= 400 || File.Exists(smallImageFileName))
                    {
                        return;
                    }

                    // The (int) cast truncates, e.g. 801x601 at scale 0.5 gives 400x300.
                    using (Bitmap bitmap = new Bitmap(fromImage, (int)(fromImage.Width * scale), (int)(fromImage.Height * scale)))
                    {
                        // Always saves in GIF format, whatever extension the target name has.
                        bitmap.Save(smallImageFileName, ImageFormat.Gif);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// 删除字符串中的回车换行符
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        public static string DeleteEnter(string word)
        {
            return word.Replace("\r", "").Replace("\n", "");
        }

        /// <summary>
        /// 根据用户指定要过滤的词语 格式：词语1$词语2$词语3
        /// </summary>
        /// <param name="word"></param>
        /// <param name="deleteWord"></param>
        /// <returns></returns>
        public static string DeleteSpecWord(string word, string deleteWord)
        {
            string newWord = word;
            // Each '$'-separated item is escaped and matched literally, so "a$b" removes every "a"
            // and every "b"; an empty item, as in "a$$b", matches empty positions and changes
            // nothing.
            foreach (string deleteItem in deleteWord.Split(new char[] { '$' }))
            {
                newWord = Regex.Replace(newWord, Regex.Escape(deleteItem), "");
            }
            return newWord;
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="fileName"></param>
        public static void DownloadFile(string url, string fileName)
        {
            string destFile = fileName;
            Stream fs = null;
            Stream st = null;
            try
            {
                // The target is created or truncated before the request, so a failed request
                // leaves an empty file.
                fs = File.Create(destFile);

                HttpWebRequest wenrequst = (HttpWebRequest)WebRequest.Create(url);
                HttpWebResponse webrespose = (HttpWebResponse)wenrequst.GetResponse();
                st = webrespose.GetResponseStream();

                int i;
                byte[] bt = new byte[1024];
                do
                {
                    // Copies in 1024-byte chunks until Read returns 0 at the end of the response.
                    i = st.Read(bt, 0, bt.Length);
                    if (i > 0)
                    {
                        fs.Write(bt, 0, i);
                    }
                }
                while (i > 0);
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                // Both streams are closed in finally whether the copy succeeded or threw.
                if (fs != null)
                {
                    fs.Close();
                }
                if (st != null)
                {
                    st.Close();
                }
            }
        }

        /// <summary>
        /// 根据网址来确定采用什么方式打开。
        /// </summary>
        /// <param name="url"></param>
        public static void ExecUrl(string url)
        {
            try
            {
                //使用默认的方式打开浏览器
                Process.Start(url);               
            }
            catch
            {
                //从下面的窗口查找默认浏览器
                frmUrl url1 = new frmUrl(url);
                // Runs only when the shell cannot open the URL, showing the frmUrl dialog modally
                // with that address.
                url1.ShowDialog();
            }
        }
              
        /// <summary>
        /// 格式化给sql传的非语言类型的参数
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static string FormatSql(string sql)
        {
            // Null or all-whitespace input gives "".
            if (sql != null && !sql.Trim().Equals(""))
            {
                // Doubles each single quote and trims, e.g. " O'Neil " becomes "O''Neil".
                return sql.Replace("'", "''").Trim();
            }
            return "";
        }

        /// <summary>
        /// 格式sql语言类型的参数
        /// </summary>
        /// <param name="sqlParamterValue"></param>
        /// <returns></returns>
        public static string FormatSqlParamter(double sqlParamterValue)
        {
            // Formats with the current culture, so the decimal separator follows the machine's
            // settings.
            return sqlParamterValue.ToString();
        }

        /// <summary>
        /// 格式化Sql语句的整形格式
        /// </summary>
        /// <param name="sqlParamterValue"></param>
        /// <returns></returns>
        public static string FormatSqlParamter(int sqlParamterValue)
        {
            return sqlParamterValue.ToString();
        }

        /// <summary>
        /// 格式化SQL的字符类型语句
        /// </summary>
        /// <param name="sqlParamterValue"></param>
        /// <returns></returns>
        public static string FormatSqlParamter(string sqlParamterValue)
        {
            // Resolves to IsNull(string), so null and "" both give "" rather than ''; any other
            // value is wrapped in single quotes exactly as given.
            if (!IsNull(sqlParamterValue))
            {
                return "'" + sqlParamterValue + "'";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 格式化sql日期语句
        /// </summary>
        /// <param name="sqlParamterValue"></param>
        /// <returns></returns>
        public static string FormatSqlParamter(DateTime sqlParamterValue, bool  IfRequireTime)
        {
            if (IfRequireTime)
            {
                // Keeps minutes but not seconds; without time only the date part is written.
                return "'" + sqlParamterValue.ToString("yyyy-MM-dd HH:mm") + "'";
            }
            return "'" + sqlParamterValue.ToString("yyyy-MM-dd") + "'";
        }
       

        /// <summary>
        /// 获取body部分的内容
        /// </summary>
        /// <param name="pageContext"></param>
        /// <returns></returns>
        public static string GetBodyContext(string pageContext)
        {
            // Cuts from the first "body" to just before the last one, e.g. "<body>x</body>" gives
            // "body>x</"; text without "body" gives a start of -1 and Substring throws.
            int start = pageContext.IndexOf("body");
            int end = pageContext.LastIndexOf("body");
            return pageContext.Substring(start, end - start);
        }


        /// <summary>
        /// 通过类的名称来获取该类的实例
        /// </summary>
        /// <param name="controlName"></param>
        /// <returns></returns>
        public static Control GetControlByName(string controlName)
        {
            Type tempType;
            // Searches the entry assembly's types by simple name and takes the first match.
            Type[] fromTypeArray = System.Reflection.Assembly.GetEntryAssembly().GetTypes();
            for (int i = 0; i < fromTypeArray.Length; i++)
            {
                tempType = fromTypeArray[i];
                if (tempType.Name == controlName)
                {
                    // Needs a public parameterless constructor, and the cast throws if the type is
                    // not a Control; no matching name gives null.
                    return (Control)Activator.CreateInstance(tempType);
                }
            }

            return null;
        }

        /// <summary>
        /// 获取嵌入式资源
        /// </summary>
        /// <param name="pathName"></param>
        /// <returns></returns>
        public static Stream GetEmbeddedResource(string pathName)
        {
            // pathName must be the full manifest resource name; an unknown name gives null.
            return System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(pathName);
        }

        /// <summary>
        /// 按指定的字符编码读取文件内容
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetFileContext(string fileName, int codePage)
        {
            StreamReader fileReader;

            // -1 lets StreamReader use its default UTF-8 decoding with byte-order-mark detection.
            if (codePage == -1)
            {

                fileReader = new StreamReader(fileName);
            }
            else
            {

                fileReader = new StreamReader(fileName, System.Text.Encoding.GetEncoding(codePage));
            }

            string resultStr = "";

            try
            {
                // Reads in 12800-character chunks and appends each one until Read returns 0.
                char[] textChar = new char[12800];

                int realRead = fileReader.Read(textChar, 0, 12800);

                while (realRead > 0)
                {

                    resultStr += new string(textChar, 0, realRead);
                    realRead = fileReader.Read(textChar, 0, 12800);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                fileReader.Close();
            }

            return resultStr;

        }

        /// <summary>
        /// 获取文件名
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetFileName(string fileName)
        {
            int nameLen = fileName.Length;
            int nameIndex = fileName.LastIndexOf("\\");
            // Takes the text after the last backslash, e.g. "C:\a\b.txt" gives "b.txt"; with no
            // backslash LastIndexOf is -1 and the whole string comes back.
            return fileName.Substring(nameIndex + 1, nameLen - nameIndex - 1);
        }

        /// <summary>
        /// 获取文件所在位置
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetFilePath(string fileName)
        {
            // Gives the folder without a trailing backslash, e.g. "C:\a\b.txt" gives "C:\a"; a
            // name with no backslash makes Substring throw.
            return fileName.Substring(0, fileName.LastIndexOf("\\"));
        }

        /// <summary>
        /// 获取硬件机器码
        /// </summary>
        /// <returns></returns>
        public static string GetMachineCode()
        {
            HardwareInfo hardInfo = new HardwareInfo();
            // The three identifiers are joined with no separator.
            return hardInfo.GetCpuID() + hardInfo.GetHardDiskID() + hardInfo.GetMacAddress();
        }

        /// <summary>
        /// 获用数据库的分页时 的总共要循环的次数
        /// </summary>
        /// <param name="num1"></param>
        /// <param name="num2"></param>
        /// <returns></returns>
        public static int GetMultiple(int num1, int num2)
        {
            int yushu;
            // Rounds the quotient up: 25 and 10 give 2 remainder 5, so 3; 20 and 10 give exactly
            // 2. A num2 of 0 throws DivideByZeroException.
            int arches = Math.DivRem(num1, num2, out yushu);

            if (yushu > 0)
            {
                arches++;
            }

            return arches;
        }

        /// <summary>
        /// 获取指定长度的串
        /// </summary>
        /// <param name="keyWord"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static string GetPartWord(string keyWord, int len)
        {
            byte[] keywordBt = new byte[len];

            byte[] bt = Encoding.GetEncoding(54936).GetBytes(keyWord);

            // Strings that already fit in len bytes of code page 54936 come back unchanged.
            if (bt.Length <= len)
            {
                return keyWord;
            }

            // Copies the first len bytes, which can split a multi-byte character.
            for (int i = 0; i < len; i++)
            {
                keywordBt[i] = bt[i];
            }

            string word = Encoding.GetEncoding(54936).GetString(keywordBt);

            // A trailing "?" is taken as the remains of a split character and dropped; a real
            // question mark in that position is dropped as well.
            if (word.Substring(word.Length - 1, 1) == "?")
            {
                return word.Substring(0, word.Length - 1);
            }


            return word;
        }

        /// <summary>
        /// 获取字符串按系统默认编码的字节长度
        /// </summary>
        /// <param name="strText"></param>
        /// <returns></returns>
        public static int GetStrLength(string strText)
        {
            // Encoding.Default is the system's ANSI code page, so the count depends on the
            // machine's locale.
            return System.Text.Encoding.Default.GetBytes(strText).Length;
        }

        /// <summary>
        /// 初始化带有值的combox 
        /// </summary>
        /// <param name="nowComboBox"></param>
        /// <param name="bindDataSourAL"></param>
        /// <param name="displayMember"></param>
        /// <param name="valueMember"></param>
        public static void InitCombox(ComboBox nowComboBox, ArrayList bindDataSourAL, string displayMember, string valueMember)
        {
            // Binds the list directly; the named members must be properties of its items.
            nowComboBox.DataSource = bindDataSourAL;
            nowComboBox.DisplayMember = displayMember;
            nowComboBox.ValueMember = valueMember;
        }

        /// <summary>
        /// 初始化带有值的combox 
        /// </summary>
        /// <param name="nowComboBox"></param>
        /// <param name="bindDataSourDV"></param>
        /// <param name="displayMember"></param>
        /// <param name="valueMember"></param>
        public static void InitCombox(ComboBox nowComboBox, DataView bindDataSourDV, string displayMember, string valueMember)
        {
            // For a DataView the members are column names.
            nowComboBox.DataSource = bindDataSourDV;
            nowComboBox.DisplayMember = displayMember;
            nowComboBox.ValueMember = valueMember;
        }

        /// <summary>
        /// 初始化带有值的ListBox
        /// </summary>
        /// <param name="nowListBox"></param>
        /// <param name="bindDataSourDV"></param>
        /// <param name="displayMember"></param>
        /// <param name="valueMember"></param>
        public static void InitListBox(ListBox nowListBox, DataView bindDataSourDV, string displayMember, string valueMember)
        {
            // Binds a ListBox the same way InitCombox binds a ComboBox.
            nowListBox.DataSource = bindDataSourDV;
            nowListBox.DisplayMember = displayMember;
            nowListBox.ValueMember = valueMember;
        }

        /// <summary>
        /// 判断一个 hashtable是否为空
        /// </summary>
        /// <param name="oHassTable"></param>
        /// <returns></returns>
        public static bool IsNull(Hashtable oHassTable)
        {
            // Null and an empty table both count as empty.
            if (oHassTable != null && oHassTable.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断一个数据集是否为空
        /// </summary>
        /// <param name="dataSet"></param>
        /// <returns></returns>
        public static bool IsNull(DataSet dataSet)
        {
            // Checks only the first table; a DataSet whose first table has no rows counts as empty
            // even if later tables have rows.
            if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 判断一个数据集合是否为空
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        public static bool IsNull(DataTable dataTable)
        {
            // A table with no rows counts as empty.
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断日期是否为空值
        /// </summary>
        /// <param name="dataTime"></param>
        /// <returns></returns>
        public static bool IsNull(DateTime dataTime)
        {
            // Compares the current-culture text of both values, so any time that prints the same
            // as DateTime.MinValue counts as empty.
            if (dataTime.ToString() == DateTime.MinValue.ToString())
            {
                return true;
            }
            return false;
        }
              
        /// <summary>
        /// 判断object 是否为空
        /// </summary>
        /// <param name="testObj"></param>
        /// <returns></returns>
        public static bool IsNull(object testObj)
        {
            // Used for types without their own overload; a boxed value type is never null here.
            if (testObj != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断一个字符串是否为空，为空是返回true.
        /// </summary>
        /// <param name="testStr"></param>
        /// <returns></returns>
        public static bool IsNull(string testStr)
        {            

            // Only null and "" count as empty; whitespace does not.
            if (testStr != null && !testStr.Equals(""))
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// 用于判断是否为数,如果为正常的数值类型的字符串返回true，不正常的返回false
        /// </summary>
        /// <param name="textValue"></param>
        /// <returns></returns>
        public static bool IsNumeric(String textValue)
        {
            try
            {
                Convert.ToDouble(textValue);
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 使用IE浏览器打开网址。
        /// </summary>
        /// <param name="url"></param>
        public static void OpenUrl(string url)
        {
            try
            {
                Process process = new Process();
                process.StartInfo.UseShellExecute = false;
                // Starts the browser executable directly from the Program Files folder rather than
                // through the shell.
                process.StartInfo.FileName = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Internet Explorer\IEXPLORE.exe";
                // Double quotes are removed so the URL stays one quoted argument; a null URL
                // becomes an empty one.
                process.StartInfo.Arguments = " -new \"" + (url == null ? "" : url.Replace("\"", "")) + "\"";

                process.Start();
                
            }
            catch (System.Exception error)
            {
                // Failures to start the process reach the caller.
                throw error;
            }

        }

        /// <summary>
        /// 替换掉链接网址中的一些特殊词
        /// </summary>
        /// <param name="urlText"></param>
        /// <returns></returns>
        public static string UrlDecode(string urlText)
        {
            // Removes every "amp;", turning "&amp;" into "&", but also any other text that
            // contains "amp;".
            return (urlText.Replace("amp;", ""));
        }

        /// <summary>
        /// 校验用户合法性
        /// </summary>
        /// <param name="ValidCode"></param>
        /// <param name="userID"></param>
        /// <param name="userCode"></param>
        /// <returns></returns>
        public static bool UserValidCheck(string  ValidCode, string userID, string userCode)
        {
            // Requires the fixed code string and two non-blank IDs before any other check runs.
            if (ValidCode == "DemoValidCode2006" && userID != null && userID.Trim() != "" && userCode != null && userCode.Trim() != "")
            {
                if (userID.Length < 20)
                {
                    return false;
                }

                if (userCode.Length < 20)
                {
                    return false;
                }

                // Compares five character pairs: userID positions 6, 0, 7, 12 and 19 against
                // userCode positions 3, 5, 11, 15 and 17.
                if (userID.Substring(6, 1) != userCode.Substring(3, 1))
                {
                    return false;
                }

                if (userID.Substring(0, 1) != userCode.Substring(5, 1))
                {
                    return false;
                }

                if (userID.Substring(7, 1) != userCode.Substring(11, 1))
                {
                    return false;
                }
                if (userID.Substring(12, 1) != userCode.Substring(15, 1))
                {
                    return false;
                }
                if (userID.Substring(19, 1) != userCode.Substring(17, 1))
                {
                    return false;
                }
            }
            
            // Every path through the method, including one that passes all checks, reaches this
            // return false.
            return false;
        }

        /// <summary>
        /// 写文件内容
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileContext"></param> 
        public static void WriteFileContext(string fileName, string fileContext, int codePage)
        {
            StreamWriter fileWriter;
            // -1 uses StreamWriter's default UTF-8 without a byte-order mark; both branches
            // overwrite an existing file.
            if (codePage == -1)
            {
                fileWriter = new StreamWriter(fileName);
            }
            else
            {
                fileWriter = new StreamWriter(fileName, false, System.Text.Encoding.GetEncoding(codePage));
            }
            try
            {
                fileWriter.Write(fileContext);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Closing flushes buffered text to disk, even when Write throws.
                fileWriter.Close();
            }
        }

    }
}

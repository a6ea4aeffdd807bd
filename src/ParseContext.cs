/*
 * Pulls text out of pages with regular expressions built from caller-supplied patterns, all using
 * Singleline so "." also matches line breaks. The methods return every whole match, every match's
 * group collection, the first match's group 1, or a named group's substitution.
 * GetHandleGroupResultByRange chains two of them: it narrows the input to the first match of a
 * range pattern and then collects groups inside that region. Every method except GetKeyWord also
 * ignores case.
 */
using System.Collections;
using System.Text.RegularExpressions;

namespace Taobao.Seller
{
    /// <summary>
    /// 类：解析内容
    /// </summary>
    public class ParseContext : BaseClass
    {
        /// <summary>
        /// 获取对应的分组结果值
        /// </summary>
        /// <param name="inputText"></param>
        /// <param name="groupMatchTemplate"></param>
        /// <returns></returns>
        public static ArrayList GetHandleGroupResult(string inputText, string groupMatchTemplate)
        {
            Regex regex = new Regex(groupMatchTemplate, RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);

            Match oMatch = regex.Match(inputText);

            ArrayList newArrayList = new ArrayList();

            while (oMatch.Success)
            {

                // Stores the GroupCollection itself, so callers index each element by group number
                // or name, with index 0 the whole match.
                newArrayList.Add(oMatch.Groups);
                oMatch = oMatch.NextMatch();
            }

            return newArrayList;
        }

        /// <summary>
        /// 获取对应的分组结果值
        /// </summary>
        /// <param name="inputText"></param>
        /// <param name="groupMatchTemplate"></param>
        /// <returns></returns>
        public static ArrayList GetHandleGroupResultByRange(string inputText, string rangeTemplate, string groupMatchTemplate)
        {
            // Only the first range match is searched; if the range pattern matches nothing,
            // indexing [0] throws ArgumentOutOfRangeException.
            return GetHandleGroupResult(GetHandleResult(inputText, rangeTemplate)[0].ToString(), groupMatchTemplate);
        }

        /// <summary>
        /// 获取分组的结果信息
        /// </summary>
        /// <param name="inputText"></param>
        /// <param name="groupMatchTemplate"></param>
        /// <returns></returns>
        public static string GetHandleGroupResultValue(string inputText, string groupMatchTemplate)
        {
            Regex regex = new Regex(groupMatchTemplate, RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);

            Match oMatch = regex.Match(inputText);

            // The body returns on its first pass, so this acts as an if on the first match.
            while (oMatch.Success)
            {
                // If the pattern has no group 1, Groups[1] is a failed group whose text is "".
                return oMatch.Groups[1].ToString();
            }
            // A missing match and an empty capture both give "", so callers cannot tell them
            // apart.
            return "";
        }

        /// <summary>
        /// 根据模型 匹配相应的关键字（可能只有一个）
        /// </summary>
        /// <param name="inputText"></param>
        /// <param name="matchTemplate"></param>
        /// <returns></returns>
        public static ArrayList GetHandleResult(string inputText, string matchTemplate)
        {
            Regex regex = new Regex(matchTemplate, RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);

            Match oMatch = regex.Match(inputText);

            ArrayList newArrayList = new ArrayList();
            while (oMatch.Success)
            {
                // Collects the whole matched text, not groups.
                newArrayList.Add(oMatch.Value);
                oMatch = oMatch.NextMatch();
            }

            return newArrayList;
        }

        /// <summary>
        /// 根据模型 匹配相应的关键字，取第一个匹配结果
        /// </summary>
        /// <param name="inputText"></param>
        ///  <param name="variable"></param>
        /// <param name="matchTemplate"></param>
        /// <returns></returns>
        public static string GetKeyWord(string inputText, string matchTemplate, string variable)
        {
            string keyWord;
            try
            {
                // Case-sensitive, unlike the other methods here.
                Regex regex = new Regex(matchTemplate, RegexOptions.Compiled | RegexOptions.Singleline);


                Match oMatch = regex.Match(inputText);

                // Expands the named group, e.g. variable "id", pattern "(?<id>\d+)" and input
                // "x42" give "42"; Result on a failed match throws, and that case, like a bad
                // pattern, ends as "" in the catch below.
                keyWord = oMatch.Result("${" + variable + "}");


            }
            catch
            {

                keyWord = "";
            }
            return keyWord;
        }

    }
}

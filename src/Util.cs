/*
 * Static helpers used across the program: lenient date parsing, reading a text file into one
 * string, listing an object's property values, a regex email check and culture-aware string
 * formatting. The date, file and formatting helpers catch their own exceptions, log through
 * DTSettings.log and hand back a fallback value instead of throwing.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Web;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

namespace Obnolin {
    static class Util {
        /// <summary>
        /// Falls back to the current time when the value cannot be parsed.
        /// </summary>
        public static DateTime parsedDateOrDefault(object value) {
            return parsedDateOrDefault(value, DateTime.Now);
        }
        /// <summary>
        /// A null value makes ToString throw, which is caught here and yields defaultDate.
        /// </summary>
        public static DateTime parsedDateOrDefault(object value, DateTime defaultDate) {
            try {
                return parsedDateOrDefault(value.ToString(), defaultDate);
            } catch (Exception) {
                return defaultDate;
            }
        }
        /// <summary>
        /// Null, empty or unparseable text returns defaultDate. Parsing follows the current
        /// culture, so the same text can give different dates under different settings, for example
        /// 03/04 as March 4 or April 3.
        /// </summary>
        public static DateTime parsedDateOrDefault(string value, DateTime defaultDate) {
            if (value != null) {
                try {
                    if (string.IsNullOrEmpty(value) == false) {
                        return DateTime.Parse(value.ToString(), CultureInfo.CurrentCulture);
                    }
                } catch (Exception) {
                    DTSettings.log("Attempted to parse a date from the value " + value.ToString() + 
                                  ", returning " + DateTime.Now.ToString() + " instead");
                }
            }
            return defaultDate;
        }

        /// <summary> Retrieves the contents of a file as a string.
        /// </summary>
        /// <param name="filename">The file to retrieve.</param>
        /// <returns>A string containing the file contents.</returns>
        public static string getFileContents(string filename) {
            // Lines are joined with no separator, so a file holding the lines ab and cd returns
            // abcd. A missing file or a read error returns an empty string.
            string retVal = "";
            try {
                if (File.Exists(filename)) {
                    StreamReader sr = File.OpenText(filename);
                    string strLine;
                    while ((strLine = sr.ReadLine()) != null) {
                        retVal += strLine;
                    }
                    sr.Close();
                }
            } catch (System.Exception e) {
                DTSettings.log("Model.getFileContents(" + filename + "): " + e.GetType().ToString() + ": " + e.Message);
            }
            return retVal;
        }

        /// <summary>
        /// Writes one "Name: value" line for each public property. A null property value leaves
        /// nothing after the colon, and a null argument throws.
        /// </summary>
        public static string listProperties(Object objectToInspect) {
            string properties = "";
            Type t = objectToInspect.GetType();
            System.Reflection.PropertyInfo[] pInfo = t.GetProperties();
            foreach (System.Reflection.PropertyInfo p in pInfo) {
                // An indexer has no single value to list.
                if (p.GetIndexParameters().Length > 0) {
                    continue;
                }
                properties = properties + p.Name + ": " + p.GetValue(objectToInspect, null) + "\n";
            }
            return properties;
        }

        public static bool isEmail(string inputEmail) {
            if (string.IsNullOrEmpty(inputEmail) == false) {
                string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" + 
                                  @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
                                  @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
                Regex re = new Regex(strRegex);
                if (re.IsMatch(inputEmail))
                    return true;
                else
                    return false;
            } else {
                return false;
            }
        }
        
        // wrapper for culture (international formatting) for those requiring more control
        public static string format(string template, params object[] objects) {
            // Uses the current culture when no culture is given.
            return format(CultureInfo.CurrentCulture, template, objects);
        }

        public static string format(CultureInfo culture, string template, params object[] objects) {
            try {
                // A bad template makes string.Format throw, as with format("{0} {1}", x) given one
                // argument. The message, the template and each argument are then logged, and the
                // template comes back unformatted.
                return string.Format(culture, template, objects);
            } catch (Exception e) {
                DTSettings.log(e.Message);
                DTSettings.log(template);
                
                foreach (var o in objects) {
                    DTSettings.log("     " + o);
                }
            }
            return template;
        }
    }
}

/*
 * Keeps arbitrary values in a private Hashtable keyed by string, with an integer reader that
 * parses the value's text using the current culture.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Data.SQLite;

namespace Obnolin
{
    class NSObject
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        Hashtable dictionary = new Hashtable();

        public Object valueForKey(string key)
        {
            return dictionary[key];
        }

        public void setObjectForKey(Object value, string key)
        {
            dictionary[key] = value;
        }

        public int intValueForKey(string key)
        {
            // A missing key throws NullReferenceException, and text that is not an integer throws
            // FormatException.
            return int.Parse(this.valueForKey(key).ToString(),CultureInfo.CurrentCulture);
        }
    }
}

/*
 * Static helpers for the logger: a UTC timestamp, a random uppercase session string, a random
 * integer for choosing the port, and a sanitizer applied to logged strings.
 */
using System;
using System.Text;

namespace MelveLia.UnityLogClient
{
    public class Util
    {


        public static string ClientTime
        {
            get
            {
                // The fields are zero-padded and hyphen-separated, in 24-hour UTC with the year
                // first.
                return DateTime.UtcNow.ToString("yyyy-MM-dd-HH-mm-ss");
            }
        }
        
        public static string RandomString(int size)
        {
            Random random = new Random((int) DateTime.Now.Ticks);
            StringBuilder builder = new StringBuilder();
            char ch;
            for (int i = 0; i < size; i++)
                
            {
                // 26 times a value in [0,1), plus 65, floors to a code from 65 to 90, which are
                // the codes of A to Z; for example 0.5 gives 78, which is 'N'.
                ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26*random.NextDouble() + 65)));
               
               
                builder.Append(ch);
            }

            return builder.ToString();
        }
        
        public static int Random(int min, int max)
        {
            // Next excludes its upper bound, so Random(0, 6) yields 0..5.
            return new Random().Next(min, max);
        }
        
        
       
        public static string XmlFormat(string data)
        {
            // Each listed character becomes a space, so the length stays the same: "a<b>" becomes
            // "a b ".
            StringBuilder builder = new StringBuilder(data);
            builder.Replace("&", " ");
            builder.Replace("<", " ");
            builder.Replace(">", " ");
            builder.Replace("'", " ");
            builder.Replace("[", " ");
            builder.Replace("]", " ");
            builder.Replace("+", " ");
            builder.Replace("^", " ");
          
            return builder.ToString();
        }
    }
}

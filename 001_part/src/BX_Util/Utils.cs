/*
 * Two static helpers for decimal text: a less-than test, and a conversion to an upper-case hex
 * string padded to two digits.
 */
using System;

namespace 数字电源控制系统.BX_Util
{
    public class Utils
    {
       /// <summary>
       /// A value that does not parse counts as 0, so "abc" with num 1 gives true; "5" with 10
       /// gives true and "10" with 10 gives false.
       /// </summary>
       public static bool JudeMaxMin(string value,int num)
        {
          
            int MaxValue = 0;
            try
            {
                int.TryParse(value, out MaxValue);
                if (MaxValue < num)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// "10" gives "0A" and "255" gives "FF"; non-numeric text makes Convert.ToInt32 throw, and
        /// the result is "error".
        /// </summary>
        public static string IntToHex(string value)
        {
            try
            {
                int reVal = Convert.ToInt32(value);
                String hex = string.Format("{0:X}", reVal);
                if (hex.Length < 2)
                {
                    hex = "0" + hex;
                }

                return hex;

            }
            catch (Exception ex)
            {
                return "error";
            }


        }
    }
}

/*
 * Converts numbers to strings written with Khmer digits. Each number is formatted with its default
 * ToString, and the result is rewritten one character at a time, replacing each ASCII digit 0 to
 * 9.
 */
using UnityEngine;


public class APT_NumberUtils
{
    /// <summary>
    /// Example: 205 becomes ២០៥; a leading minus sign, like any other non-digit character, is
    /// copied unchanged.
    /// </summary>
    public static string KhmerNumberFrom(int number)
    {
        // Concatenating with an empty string formats the int with its default ToString under the
        // current culture.
        string strInt = string.Empty + number;
        string strKhmer = string.Empty;
        
        for (int i = 0; i < strInt.Length; i++)
        {
            string str_t = strInt.Substring(i, 1);
            string t = str_t;
            if (str_t == "0")
            {
                t = "០";
            }
            else if (str_t == "1")
            {
                t = "១";
            }
            else if (str_t == "2")
            {
                t = "២";
            }
            else if (str_t == "3")
            {
                t = "៣";
            }
            else if (str_t == "4")
            {
                t = "៤";
            }
            else if (str_t == "5")
            {
                t = "៥";
            }
            else if (str_t == "6")
            {
                t = "៦";
            }
            else if (str_t == "7")
            {
                t = "៧";
            }
            else if (str_t == "8")
            {
                t = "៨";
            }
            else if (str_t == "9")
            {
                t = "៩";
            }

            // One string is appended per character; any non-digit keeps t as the original
            // character.
            strKhmer = strKhmer + t;
        }        
        return strKhmer;
    }

    /// <summary>
    /// Applies the same digit mapping to a float. The text comes from the float's default ToString,
    /// so its form follows the current culture. A decimal point stays a point, and any other
    /// character, such as a comma separator, a minus sign or an exponent letter, is copied
    /// unchanged. For example, 3.5 under a culture that uses a point gives ៣.៥.
    /// </summary>
    public static string KhmerNumberFromFloat(float number)
    {
        string strInt = string.Empty + number;
        string strKhmer = string.Empty;

        for (int i = 0; i < strInt.Length; i++)
        {
            string str_t = strInt.Substring(i, 1);
            string t = str_t;
            if (str_t == "0")
            {
                t = "០";
            }
            else if (str_t == "1")
            {
                t = "១";
            }
            else if (str_t == "2")
            {
                t = "២";
            }
            else if (str_t == "3")
            {
                t = "៣";
            }
            else if (str_t == "4")
            {
                t = "៤";
            }
            else if (str_t == "5")
            {
                t = "៥";
            }
            else if (str_t == "6")
            {
                t = "៦";
            }
            else if (str_t == "7")
            {
                t = "៧";
            }
            else if (str_t == "8")
            {
                t = "៨";
            }
            else if (str_t == "9")
            {
                t = "៩";
            }
            else if (str_t == ".")
            {
                t = ".";
            }

            strKhmer = strKhmer + t;
        }        
        return strKhmer;
    }
}

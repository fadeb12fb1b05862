using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

/// <summary>
/// Converts text to drawing types and numbers. The parse helpers log a failed parse and return a
/// fixed default instead of throwing.
/// </summary>
public class TypeConvert
{
    /// <summary>
    /// text转Point
    /// </summary>
    /// <param name="strValue"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Point ToPoint(string strValue)
    {
        // Any single character separates the two numbers, so "12,34" and "12x34" both give (12,
        // 34). Each part is capped at nine digits, which keeps it inside int range. Text with no
        // digits leaves empty groups, so int.Parse throws and the catch returns (0, 0).
        Regex r = new Regex(@"(\d{0,9}).(\d{0,9})");
        GroupCollection l_oGc = r.Match(strValue).Groups;
        try
        {
            int x = int.Parse(l_oGc[1].ToString());
            int y = int.Parse(l_oGc[2].ToString());
            return new Point(x, y);
        }
        catch (Exception ex)
        {
            SimpleLog.Log(ex);
            return new Point(0,0);
        }
    }

    /// <summary>
    /// text转Rectangle
    /// </summary>
    /// <param name="strValue"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Rectangle ToRectangle(string strValue)
    {
        Regex r = new Regex(@"(\d{0,9}).(\d{0,9}).(\d{0,9}).(\d{0,9})");
        GroupCollection l_oGc = r.Match(strValue).Groups;
        try
        {
            int x = int.Parse(l_oGc[1].ToString());
            int y = int.Parse(l_oGc[2].ToString());
            int width = int.Parse(l_oGc[3].ToString());
            int height = int.Parse(l_oGc[4].ToString());
            return new Rectangle(x, y, width, height);
        }
        catch (Exception ex)
        {
            SimpleLog.Log(ex);
            // The fallback is 10x10, not an empty rectangle.
            return new Rectangle(0, 0, 10, 10);
        }
    }

    /// <summary>
    /// text转Size
    /// </summary>
    /// <param name="strValue"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Size ToSize(string strValue)
    {
        Regex r = new Regex(@"(\d{0,9}).(\d{0,9})");
        GroupCollection l_oGc = r.Match(strValue).Groups;
        try
        {
            int width = int.Parse(l_oGc[1].ToString());
            int height = int.Parse(l_oGc[2].ToString());
            return new Size(width, height);
        }
        catch (Exception ex)
        {
            SimpleLog.Log(ex);
            return new Size(0, 0);
        }
    }

    /// <summary>
    ///  截取字符串中的数字
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static decimal GetNumber(string str)
    {
        decimal l_Price = 0;
        if (str != null && str != string.Empty)
        {
            // Only digits and dots survive, so "¥1,299.50" becomes 1299.50. Text with no digit
            // gives 0; more than one dot makes Decimal.Parse throw to the caller.
            str = Regex.Replace(str, "[^0-9.]", "");
            //必须为数字
            if (Regex.IsMatch(str, @"[0-9]"))
            {
                l_Price = Decimal.Parse(str);
            }
        }
        return l_Price;
    }

    /// <summary>
    ///  截取字符串中的数字
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static int GetNumberInt(string str)
    {
        int value = 0;
        if (str != null && str != string.Empty)
        {
            // Every non-digit is removed, so "-12" gives 12 and "a1b2" gives 12. With no digits
            // the string is empty and 0 is returned. Eleven or more digits overflow int.
            str = Regex.Replace(str, @"[\D]", "");
            //必须为数字
            if (Regex.IsMatch(str, @"^[0-9]+$"))
            {
                value = int.Parse(str);
            }
        }
        return value;
    }

    /// <summary>
    /// 获取属性名称
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="expr"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetPropertyName<T>(Expression<Func<T, string>> expr)
    {
        // The lambda body must be a member access such as x => x.Name. Any other body makes the
        // cast throw.
        return ((MemberExpression)expr.Body).Member.Name;
    }
}

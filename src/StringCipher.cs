/*
 * Turns stored strings back into text: Decode reads Base64 bytes as UTF-16 little-endian, and
 * Invert subtracts each character from 255.
 */
using System;

static class StringCipher
{
    internal static void SetEnabled(bool enabled)
    {
    }
    internal static string Invert(string text)
    {
        string result = "";
        for (int index = 0; index < text.Length; index++)
            result += (char)(255 - (byte)text[index]);
        return result;
    }

    internal static string Decode(string text)
    {
        byte[] bytes = Convert.FromBase64String(text);
        return System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length);
    }

    internal static int GetState()
    {
        return 0;
    }

    internal static object GetImage()
    {
        return null;
    }

    internal static void Restart()
    {
    }
}

/*
 * Writes an object's public fields as attributes of a new XMLHelper element, and converts 10-byte
 * oid values to and from 20-digit uppercase hex strings. ObjToXml uses oidString for byte-array
 * fields whose names contain "oid".
 */
using System;
using System.Reflection;
using System.Text;

namespace DataMan.Utility
{
	public static class XMLHelperEx
	{
		/// <summary>
		/// Non-array fields are written through ToString. Among arrays, only byte arrays are
		/// written, and a null one is skipped. Byte fields named with "password" go through
		/// Encrypt.EncryptString, and other byte fields are decoded as UTF-8 with NUL characters
		/// removed.
		/// </summary>
		public static XMLHelper ObjToXml(object obj, string name)
		{
			System.Type type = obj.GetType();
			XMLHelper xml = new XMLHelper(name);

			foreach (FieldInfo field in type.GetFields())
			{
				if (field.FieldType.IsArray)
				{
					switch (field.FieldType.Name)
					{
						case "Byte[]":
						case "byte[]":
							// A null password array is skipped, as in the other branch.
							if (field.Name.Contains("password"))
							{
								byte[] b = (byte[])field.GetValue(obj);
								if (b == null) break;
								string s = Encrypt.EncryptString(Encoding.UTF8.GetString(b, 0, b.Length));

								xml.SetAttribute(field.Name, s);
							}
							else
							{
								byte[] b = (byte[])field.GetValue(obj);
								if (b == null) break;
								string s = field.Name.Contains("oid") ? oidString(b) : Encoding.UTF8.GetString(b, 0, b.Length).Replace("\0", "");

								xml.SetAttribute(field.Name, s);
							}
							break;
					}
				}
				else
				{
					xml.SetAttribute(field.Name, field.GetValue(obj).ToString());
				}
			}
			return xml;
		}

		/// <summary>
		/// Reads two hex digits per byte for ten bytes, so "0AFF…" gives 0x0A, 0xFF and so on. A
		/// short, null or non-hex string stops at the first bad pair, and the bytes not yet filled
		/// stay zero.
		/// </summary>
		public static byte[] oidArray(this string oid)
		{
			byte[] arr = new byte[10];
			try
			{
				for (int i = 0; i < 10; i++)
				{
					arr[i] = Convert.ToByte(oid.Substring(i * 2, 2), 16);
				}
			}
			catch { }
			return arr;
		}

		/// <summary>
		/// A null array gives an empty string. Otherwise the array needs at least 10 bytes, and any
		/// bytes after the tenth are ignored.
		/// </summary>
		public static string oidString(this byte[] oid)
		{
			if(oid == null) return "";
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < 10; i++)
			{
				builder.AppendFormat("{0:X2}", oid[i]);
			}
			return builder.ToString();
		}
	}
}

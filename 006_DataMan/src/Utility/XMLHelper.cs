/*
 * Wraps an XmlDocument with a cursor element so messages can be built and read as trees of
 * attributes. To build one, a caller creates a helper with a root name, walks down with BeginNode,
 * fills attributes with the SetAttribute overloads, climbs back with EndNode and serializes with
 * XmlToArray. To read, the byte-array constructors parse a buffer and leave doc null on any
 * failure. Lookups return new helpers that hold only an element, so their own lookups take the
 * node branch. XmlToObj and BeginNode(key, item) map attributes to and from an object's public
 * fields by reflection.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using System.Text;
using System.Xml;

using DataMan.Diagnostics;

namespace DataMan.Utility
{
  public sealed class XMLHelper
  {
    /// <summary>
    /// doc is the owned document, or null for helpers wrapping an element found in another
    /// document; node is the cursor that every read and write works on.
    /// </summary>
    XmlDocument doc = null;
    XmlElement node = null;

    public bool HasDoc
    {
      get { return doc == null ? false : true; }
    }

    /// <summary>
    /// Wraps an existing element without a document; XmlToArray and GetAllXmls need doc and fail on
    /// such a helper, and PrintDocument returns false.
    /// </summary>
    private XMLHelper(XmlElement element)
    {
      node = element;
    }

    public XMLHelper(string name)
    {
      doc = new XmlDocument();
      doc.AppendChild(doc.CreateElement(name));
      node = doc.DocumentElement;
    }

    public XMLHelper(string name, XmlDocument newDoc)
    {
      doc = new XmlDocument();
      doc.AppendChild(doc.CreateElement(name));
      node = doc.DocumentElement;
    }

    public XMLHelper(byte[] data, int index, bool IsExtra)
    {
      try
      {
        if (IsExtra)
        {
          string sExtraDATA = Encoding.UTF8.GetString(data, 0, data.Length);
          // Example: with index 10 and the first "/>" found at character 50, i is 54 and len is
          // 44, so bytes 10 through 53 are parsed; the search covers the whole buffer, not just
          // the part after index.
          int i = sExtraDATA.IndexOf("/>") + 4;
          int len = i - index;

          byte[] temp = new byte[len];
          Array.Copy(data, index, temp, 0, len);
          MemoryStream ms = new MemoryStream(temp);

          // If Load throws, the exception is logged and doc is dropped, so HasDoc reports false.
          doc = new XmlDocument();
          // With XmlResolver null, Load does not fetch external DTDs or entities named in the
          // buffer.
          doc.XmlResolver = null;
          doc.Load(ms);
          node = doc.DocumentElement;
          ms.Close();

        }
        else
        {
          // Everything from index to the end of the buffer is parsed; an index at or past the end
          // leaves nothing to parse and ends in the catch with doc null.
          int length = data.Length - index;
          byte[] buf = new byte[length];
          Array.Copy(data, index, buf, 0, length);
          MemoryStream ms = new MemoryStream(buf);

          doc = new XmlDocument();
          doc.XmlResolver = null;
          doc.Load(ms);
          node = doc.DocumentElement;
          ms.Close();
        }

      }
      catch (Exception e)
      {
        doc = null;
        SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
      }
    }

    public XMLHelper(byte[] data)
    {
      try
      {
        // The buffer is copied before parsing, so the caller may reuse data afterwards; a null
        // data ends in the catch with doc null.
        int length = data.Length;
        byte[] buf = new byte[length];
        Array.Copy(data, 0, buf, 0, length);
        MemoryStream ms = new MemoryStream(buf);

        doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(ms);
        node = doc.DocumentElement;
        ms.Close();
      }
      catch (Exception e)
      {
        doc = null;
        Debug.WriteLine("[XMLHelper] XMLHelper : " + e.ToString());
      }
    }

    public XMLHelper(byte[] data, int index)
    {
      try
      {
        int length = data.Length - index;
        byte[] buf = new byte[length];
        Array.Copy(data, index, buf, 0, length);
        MemoryStream ms = new MemoryStream(buf);

        doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.Load(ms);
        node = doc.DocumentElement;
        ms.Close();
      }
      catch (Exception e)
      {
        doc = null;
        SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
      }
    }

    public void BeginNode(string key)
    {
      // Adds a child under the cursor and moves the cursor into it; each BeginNode needs a
      // matching EndNode to return to the parent, and doc must be present.
      XmlElement xnode = doc.CreateElement(key);
      node.AppendChild(xnode);
      node = xnode;
    }

    public void BeginNode(string key, object item)
    {
      XmlElement xnode = doc.CreateElement(key);
      node.AppendChild(xnode);
      node = xnode;
      // item's runtime type must have a parameterless constructor, since Activator.CreateInstance
      // is called before any field is read.
      Type type = item.GetType();
      object obj = Activator.CreateInstance(type);

      FieldInfo[] fields = type.GetFields();
      foreach (FieldInfo field in fields)
      {
        // Reflection names a byte array type "Byte[]". Fields whose name contains "oid" are
        // formatted by XMLHelperEx.oidString, those whose name contains "password" are written
        // encrypted, as XMLHelperEx.ObjToXml writes them. Other byte arrays are decoded as UTF-8 with NULs
        // removed. Arrays of any other type are skipped.
        if (field.FieldType.IsArray)
        {
          switch (field.FieldType.Name)
          {
            case "byte[]":
            case "Byte[]":
              byte[] value = (byte[])field.GetValue(item);
              string sValue;
              if (field.Name.Contains("oid"))
                sValue = XMLHelperEx.oidString(value);
              else if (field.Name.Contains("password"))
                sValue = Encrypt.EncryptString(Encoding.UTF8.GetString(value, 0, value.Length));
              else
                sValue = Encoding.UTF8.GetString(value, 0, value.Length).Replace("\0", "");
              node.SetAttribute(field.Name, sValue);
              break;
            default:
              break;
          }
        }
        else
        {
          // Non-array fields are written with ToString, so a value of 5 becomes "5" and true
          // becomes "True".
          node.SetAttribute(field.Name, field.GetValue(item).ToString());
        }
      }
    }

    public void EndNode()
    {
      // At the root the parent is the XmlDocument itself, so the cursor stays put and extra
      // EndNode calls do nothing.
      if (!(node.ParentNode is XmlElement))
        return;
      node = (XmlElement)node.ParentNode;
    }

    public void SetAttribute(string name, int value)
    {
      Type t = value.GetType();
      node.SetAttribute(name, value.ToString());
    }

    public void SetAttribute(string name, uint value)
    {
      Type t = value.GetType();
      node.SetAttribute(name, value.ToString());
    }

    public void SetAttribute(string name, short value)
    {
      Type t = value.GetType();
      node.SetAttribute(name, value.ToString());
    }

    public void SetAttribute(string name, ushort value)
    {
      Type t = value.GetType();
      node.SetAttribute(name, value.ToString());
    }

    public void SetAttribute(string name, long value)
    {
      Type t = value.GetType();
      node.SetAttribute(name, value.ToString());
    }

    public void SetAttribute(string name, ulong value)
    {
      Type t = value.GetType();
      node.SetAttribute(name, value.ToString());
    }

    public void SetAttribute(string name, byte[] value)
    {
      // A null array leaves the attribute unset; otherwise each byte becomes two uppercase hex
      // digits, so {0x0A, 0xFF} is written as "0AFF" and an empty array as an empty attribute.
      if (value == null) return;

      Type t = value.GetType();

      if (t.Name == "Byte[]")
      {
        byte[] buf = value;
        StringBuilder ss = new StringBuilder();
        foreach (byte b in buf)
        {
          ss.AppendFormat("{0:X2}", b);
        }
        node.SetAttribute(name, ss.ToString());
      }
    }

    public void SetAttribute(string name, string value)
    {
      // A null string leaves any existing attribute untouched; SetAttributeEx writes an empty one
      // instead.
      if (value == null) return;

      Type t = value.GetType();
      node.SetAttribute(name, value);
    }

    public byte[] XmlToArray()
    {
      // Saves the whole document, not just the subtree under the cursor; needs doc.
      MemoryStream ms = new MemoryStream();
      doc.Save(ms);
      byte[] data = ms.ToArray();
      ms.Close();
      return data;
    }

    public XMLHelper GetRootXml()
    {
      // The returned helper wraps the same root element rather than a copy, so writes through it
      // change this document.
      if (doc != null)
        return new XMLHelper(doc.DocumentElement);
      return null;
    }

    public List<XMLHelper> GetAllXmls()
    {
      // Each direct child of the root becomes a helper; every child node must be an element,
      // because the foreach casts each one to XmlElement and a text or comment child throws
      // InvalidCastException.
      List<XMLHelper> result = new List<XMLHelper>();
      List<XmlElement> elements = new List<XmlElement>();
      elements.Add(doc.DocumentElement);
      foreach (XmlElement element in doc.DocumentElement.ChildNodes)
      {
        result.Add(new XMLHelper(element));
      }

      return result;
    }

    public XMLHelper GetXmlByNames(string name)
    {
      XMLHelper result = null;
      if (doc != null)
      {
        // The root itself matches first; otherwise the XmlElement indexer gives the first direct
        // child with that name, and deeper descendants are not searched; null when neither matches
        // or when both doc and node are null.
        if (doc.DocumentElement.LocalName.Equals(name))
        {
          result = new XMLHelper(doc.DocumentElement);
        }
        else
        {
          XmlElement ele = doc.DocumentElement[name];
          if (ele != null)
            result = new XMLHelper(ele);
        }
      }
      else if (node != null)
      {
        if (node.LocalName.Equals(name))
        {
          result = new XMLHelper(node);
        }
        else
        {
          XmlElement ele = node[name];
          if (ele != null)
            result = new XMLHelper(ele);
        }
      }

      return result;
    }

    public List<XMLHelper> GetXmlsByNames(string name)
    {
      // Each '/'-separated part is searched on its own, not as a path: "Camera:id:3/Server" adds
      // descendant Camera elements whose id is "3", then every Server element, with the starting
      // element added too when its name matches.
      string[] names = name.Split('/');
      List<XMLHelper> result = new List<XMLHelper>();

      if (doc != null)
      {
        foreach (string item in names)
        {
          string[] subNames = item.Split(':');
          // Only a part with exactly three ':'-pieces filters by attribute; any other count, such
          // as "Camera:id", uses just the first piece as a plain tag name.
          if (subNames.Length == 3)
          {
            string sn1 = subNames[0];
            string sn2 = subNames[1];
            string sn3 = subNames[2];
            if (doc.DocumentElement.LocalName.Equals(sn1))
            {
              result.Add(new XMLHelper(doc.DocumentElement));
            }
            // GetElementsByTagName searches all depths below the root in document order, and
            // results from several parts are appended without removing duplicates.
            foreach (XmlElement itemNodes in doc.DocumentElement.GetElementsByTagName(sn1))
            {
              if (itemNodes.GetAttribute(sn2) == sn3)
                result.Add(new XMLHelper(itemNodes));
            }
          }
          else
          {
            string sn1 = subNames[0];
            if (doc.DocumentElement.LocalName.Equals(sn1))
            {
              result.Add(new XMLHelper(doc.DocumentElement));
            }
            foreach (XmlElement itemNodes in doc.DocumentElement.GetElementsByTagName(sn1))
            {
              result.Add(new XMLHelper(itemNodes));
            }
          }
        }
      }
      else if (node != null)
      {
        foreach (string item in names)
        {
          string[] subNames = item.Split(':');
          if (subNames.Length == 3)
          {
            string sn1 = subNames[0];
            string sn2 = subNames[1];
            string sn3 = subNames[2];
            if (node.LocalName.Equals(sn1))
            {
              result.Add(new XMLHelper(node));
            }
            foreach (XmlElement itemNodes in node.GetElementsByTagName(sn1))
            {
              if (itemNodes.GetAttribute(sn2) == sn3)
                result.Add(new XMLHelper(itemNodes));
            }
          }
          else
          {
            string sn1 = subNames[0];
            if (node.LocalName.Equals(sn1))
            {
              result.Add(new XMLHelper(node));
            }
            foreach (XmlElement itemNodes in node.GetElementsByTagName(sn1))
            {
              result.Add(new XMLHelper(itemNodes));
            }
          }
        }
      }

      return result;
    }

    public string GetAttribute(string name)
    {
      string strResult = "";
      try
      {
        // A missing attribute gives "" from XmlElement.GetAttribute; the catch also turns a null
        // cursor into "".
        strResult = node.GetAttribute(name);
      }
      catch
      {
        strResult = "";
      }

      return strResult;
    }

    public bool PrintDocument()
    {
      try
      {
        // Writes the document's markup to the debug output; with no doc the exception is caught
        // and false is returned.
        Debug.WriteLine(doc.InnerXml.ToString());
        return true;
      }
      catch
      {
        return false;
      }
    }

    public static byte[] SumArray(byte[] buf1, byte[] buf2, byte[] buf3)
    {
      // Concatenates in argument order: lengths 2, 3 and 1 give a 6-byte result with buf2 starting
      // at offset 2; none of the arrays may be null.
      byte[] buf = new byte[buf1.Length + buf2.Length + buf3.Length];

      int idx = 0;
      Array.Copy(buf1, 0, buf, idx, buf1.Length);
      idx += buf1.Length;

      Array.Copy(buf2, 0, buf, idx, buf2.Length);
      idx += buf2.Length;

      Array.Copy(buf3, 0, buf, idx, buf3.Length);

      return buf;
    }

    // Members the server parts (016 master client manager, 021 storage client manager) call,
    // which read the same XML through System.Xml.Linq.

    public void SetAttribute(string name, byte value)
    {
      // Written as decimal text, so 255 becomes "255", not hex as in the byte[] overload.
      node.SetAttribute(name, value.ToString());
    }

    /// <summary>Like SetAttribute(string, string), but a null value writes an empty attribute.</summary>
    public void SetAttributeEx(string name, string value)
    {
      node.SetAttribute(name, value ?? "");
    }

    /// <summary>The whole document as an XDocument (a copy: changes to it are not written back).</summary>
    public System.Xml.Linq.XDocument Document
    {
      // Each read reparses OuterXml into a new XDocument, so a caller reading several times should
      // keep one result.
      get { return doc == null ? null : System.Xml.Linq.XDocument.Parse(doc.OuterXml); }
    }

    /// <summary>The element under the cursor as an XElement (a copy).</summary>
    public System.Xml.Linq.XElement GetRootElement()
    {
      // Only the cursor element and its subtree are parsed, not the whole document.
      return node == null ? null : System.Xml.Linq.XElement.Parse(node.OuterXml);
    }

    public static string GetAttribute(System.Xml.Linq.XElement element, string name)
    {
      return GetAttribute(element, name, "");
    }

    public static string GetAttribute(System.Xml.Linq.XElement element, string name, string defaultValue)
    {
      // A null element or a missing attribute gives defaultValue, but an attribute present with an
      // empty value returns "" rather than the default.
      if (element == null) return defaultValue;
      System.Xml.Linq.XAttribute attr = element.Attribute(name);
      return attr == null ? defaultValue : attr.Value;
    }

    /// <summary>An empty or unreadable value gives 0.</summary>
    public static uint ToUInt32(string value)
    {
      uint result;
      // Negative numbers, values above 4294967295 and null also give 0, so a result of 0 does not
      // show whether parsing succeeded.
      return uint.TryParse(value, out result) ? result : 0;
    }

    public static byte[] SumArray(byte[][] buffers)
    {
      int length = 0;
      foreach (byte[] b in buffers)
        length += (b == null) ? 0 : b.Length;

      byte[] buf = new byte[length];
      int idx = 0;
      foreach (byte[] b in buffers)
      {
        if (b == null) continue;
        Array.Copy(b, 0, buf, idx, b.Length);
        idx += b.Length;
      }
      return buf;
    }

    public T XmlToObj<T>()
    {
      Type type = typeof(T);
      // T needs a parameterless constructor; the new instance keeps its default value in every
      // field that no attribute matches.
      T t = (T)Activator.CreateInstance(type);

      if (node == null)
      {
        // With no cursor, Debugger.Break is hit and the default instance is returned.
        Debugger.Break();
        return t;
      }

      foreach (XmlAttribute attr in node.Attributes)
      {
        try
        {
          // Attributes map to public fields by exact, case-sensitive name; attributes with no such
          // field are ignored.
          FieldInfo field = type.GetField(attr.LocalName);

          if (field != null)
          {
            if (field.FieldType.IsArray)
            {
              if (field.Name.Contains("oid"))
              {
                // oid fields take 20 hex characters as 10 bytes, so "0A1B..." gives 0x0A, 0x1B and
                // so on; a shorter value throws, the outer catch logs it and the field keeps its
                // default.
                byte[] destVal = new byte[10];
                for (int j = 0, k = 0; j < 10; j++, k += 2)
                  destVal[j] = Convert.ToByte(attr.Value.Substring(k, 2), 16);
                field.SetValue(t, destVal);
              }
              else
              {
                switch (field.FieldType.Name)
                {
                  case "Char[]":
                  case "char[]":
                    try
                    {
                      MarshalAsAttribute[] marshal =
                        (MarshalAsAttribute[])
                        field.GetCustomAttributes(typeof(MarshalAsAttribute), true);
                      // The Char[] branch stores the attribute's characters.
                      field.SetValue(t, attr.Value.ToCharArray());
                    }
                    catch (FormatException e)
                    {
                      SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                    }
                    break;
                  case "Byte[]":
                  case "byte[]":
                    try
                    {
                      // Byte[] fields receive the attribute's UTF-8 bytes, so their length follows
                      // the text rather than any declared size.
                      field.SetValue(t, Encoding.UTF8.GetBytes(attr.Value));
                    }
                    catch (FormatException e)
                    {
                      SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                    }
                    break;
                  case "SByte[]":
                    break;
                  case "Int16[]":
                    break;
                  case "Int32[]":
                    break;
                  case "Int64[]":
                    break;
                  case "UInt16[]":
                    break;
                  case "UInt32[]":
                    try
                    {
                      MarshalAsAttribute[] marshal =
                        (MarshalAsAttribute[])
                        field.GetCustomAttributes(typeof(MarshalAsAttribute), true);

                      if (marshal.Length > 0)
                      {
                        // With a MarshalAs SizeConst of 4, the value "AB" becomes {65, 66, 0, 0}:
                        // each UTF-8 byte widens to one uint, extra bytes are cut off and unused
                        // slots stay 0.
                        uint[] destVal = new uint[marshal[0].SizeConst];
                        byte[] srcVal =
                          Encoding.UTF8.GetBytes(attr.Value);
                        int len = (destVal.Length < srcVal.Length) ?
                          destVal.Length : srcVal.Length;
                        Array.Copy(srcVal, destVal, len);
                        field.SetValue(t, destVal);
                      }
                      else
                      {
                        field.SetValue(t, Encoding.UTF8.GetBytes(attr.Value));
                      }
                    }
                    catch (FormatException e)
                    {
                      SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
                    }
                    break;
                  case "UInt64[]":
                    break;
                }
              }
            }
            // BribeNex server에서 server_mode는 uint이지만 NVR은 기기에서 구분하기 위해서
            // string으로 설정하여 보내는 경우가 있음, NET-i에서는 서버와 연결 후
            // signal message를 통해서만 확인하고 자체 기기 구분을 하기때문에
            // 무시하도록 함
            else if (field.Name == "server_mode" || field.Name == "sub_type")
            {
            }
            else
            {
              try
              {
                // The switch uses the field's TypeCode; String and Object fields take the raw
                // text, and types without a case, such as DateTime, are not set.
                switch (Type.GetTypeCode(field.FieldType))
                {
                  case TypeCode.Int16:
                    field.SetValue(t, Convert.ToInt16(attr.Value));
                    break;
                  case TypeCode.Int32:
                    field.SetValue(t, Convert.ToInt32(attr.Value));
                    break;
                  case TypeCode.Int64:
                    field.SetValue(t, Convert.ToInt64(attr.Value));
                    break;
                  case TypeCode.UInt16:
                    field.SetValue(t, Convert.ToUInt16(attr.Value));
                    break;
                  case TypeCode.UInt32:
                    field.SetValue(t, Convert.ToUInt32(attr.Value));
                    break;
                  case TypeCode.UInt64:
                    field.SetValue(t, Convert.ToUInt64(attr.Value));
                    break;
                  case TypeCode.Byte:
                    field.SetValue(t, Convert.ToByte(attr.Value));
                    break;
                  case TypeCode.String:
                    field.SetValue(t, attr.Value);
                    break;
                  case TypeCode.Object:
                    field.SetValue(t, attr.Value);
                    break;
                  case TypeCode.Boolean:
                    // Convert.ToBoolean accepts "True" or "false" in any case; "1" throws
                    // FormatException, which the empty catch below swallows, leaving the field at
                    // its default.
                    field.SetValue(t, Convert.ToBoolean(attr.Value));
                    break;
                  case TypeCode.Char:
                    field.SetValue(t, Convert.ToChar(attr.Value));
                    break;
                  case TypeCode.Decimal:
                    field.SetValue(t, Convert.ToDecimal(attr.Value));
                    break;
                  case TypeCode.Double:
                    field.SetValue(t, Convert.ToDouble(attr.Value));
                    break;
                  case TypeCode.SByte:
                    field.SetValue(t, Convert.ToSByte(attr.Value));
                    break;
                  case TypeCode.Single:
                    field.SetValue(t, Convert.ToSingle(attr.Value));
                    break;
                  case TypeCode.Empty:
                    break;
                }
              }
              catch
              {
              }
            }
          }
        }
        catch (Exception e)
        {
          // Errors outside the scalar switch, such as a short oid string, are logged and the loop
          // moves on to the next attribute.
          SolralixDebug.WriteLine(string.Format("Exception : {0} - {1}", e.GetBaseException().StackTrace, e));
        }
      }

      return t;
    }
  }
}

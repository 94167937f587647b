using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;

/// <summary>
/// Reads and writes a data object as one element named after its class: int, string and bool
/// fields are attributes, a List&lt;int&gt; is one comma-separated attribute, and the items of any
/// other List are child elements named after the item class.
/// </summary>
public static class XmlData {
	public static void Read(object o, string xml) {
		var d = new XmlDocument();
		d.LoadXml(xml);
		Read(o, d.DocumentElement);
	}

	public static string Write(object o) {
		var d = new XmlDocument();
		d.AppendChild(Write(d, o));
		return d.OuterXml;
	}

	static object Read(object o, XmlElement e) {
		foreach (var f in o.GetType().GetFields()) {
			var t = f.FieldType;
			if (t == typeof(List<int>)) {
				f.SetValue(o, e.GetAttribute(f.Name).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList());
			}
			else if (typeof(IList).IsAssignableFrom(t)) {
				var list = (IList)Activator.CreateInstance(t);
				var it = t.GetGenericArguments()[0];
				foreach (XmlNode c in e.ChildNodes)
					if (c.Name == it.Name) list.Add(Read(RuntimeHelpers.GetUninitializedObject(it), (XmlElement)c));
				f.SetValue(o, list);
			}
			else if (e.HasAttribute(f.Name)) {
				f.SetValue(o, Convert.ChangeType(e.GetAttribute(f.Name), t, CultureInfo.InvariantCulture));
			}
		}
		return o;
	}

	static XmlElement Write(XmlDocument d, object o) {
		var e = d.CreateElement(o.GetType().Name);
		foreach (var f in o.GetType().GetFields()) {
			var v = f.GetValue(o);
			if (v is List<int> n) e.SetAttribute(f.Name, string.Join(",", n));
			else if (v is IList list) foreach (var i in list) e.AppendChild(Write(d, i));
			else e.SetAttribute(f.Name, Convert.ToString(v, CultureInfo.InvariantCulture));
		}
		return e;
	}
}

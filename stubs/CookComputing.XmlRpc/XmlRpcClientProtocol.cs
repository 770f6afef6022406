// Stand-in for XML-RPC.NET (CookComputing.XmlRpc), which no registry here serves: a small working
// XML-RPC client written from blogSmart!'s calls, with only the members that blogSmart! uses.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security;
using System.Text;
using System.Xml;

namespace CookComputing.XmlRpc
{
	/// <summary>The proxy's default address, used when Url is not set.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class XmlRpcUrlAttribute : Attribute
	{
		public string Uri;

		public XmlRpcUrlAttribute(string uri)
		{
			Uri = uri;
		}
	}

	/// <summary>The XML-RPC method that a proxy method calls.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class XmlRpcMethodAttribute : Attribute
	{
		public string Method;

		public XmlRpcMethodAttribute(string method)
		{
			Method = method;
		}
	}

	public class XmlRpcFaultException : Exception
	{
		/// <summary>
		/// FaultCode and FaultString are public writable fields here, whereas XML-RPC.NET exposes
		/// them as read-only properties.
		/// </summary>
		public int FaultCode;
		public string FaultString;

		public XmlRpcFaultException(int faultCode, string faultString) : base("Server returned a fault exception: [" + faultCode + "] " + faultString)
		{
			FaultCode = faultCode;
			FaultString = faultString;
		}
	}

	public class XmlRpcIllFormedXmlException : Exception
	{
		public XmlRpcIllFormedXmlException(string message, Exception innerException) : base(message, innerException) {}
	}

	public class XmlRpcServerException : Exception
	{
		public XmlRpcServerException(string message, Exception innerException) : base(message, innerException) {}
	}

	public class XmlRpcClientProtocol
	{
		private struct Fault
		{
			public int faultCode;
			public string faultString;
		}

		private string url;
		public string UserAgent;

		public string Url
		{
			get { return url ?? ((XmlRpcUrlAttribute) Attribute.GetCustomAttribute(GetType(), typeof(XmlRpcUrlAttribute))).Uri; }
			set { url = value; }
		}

		/// <summary>Calls the XML-RPC method of the proxy method named methodName and returns
		/// the answer as that proxy method's return type.</summary>
		public object Invoke(string methodName, object[] parameters)
		{
			MethodInfo method = GetType().GetMethod(methodName);
			XmlRpcMethodAttribute attr = (XmlRpcMethodAttribute) Attribute.GetCustomAttribute(method, typeof(XmlRpcMethodAttribute));
			StringBuilder call = new StringBuilder("<?xml version=\"1.0\"?><methodCall><methodName>" + attr.Method + "</methodName><params>");
			foreach (object parameter in parameters)
			{
				call.Append("<param>");
				WriteValue(call, parameter);
				call.Append("</param>");
			}
			byte[] data = Encoding.UTF8.GetBytes(call.Append("</params></methodCall>").ToString());

			HttpWebRequest request = (HttpWebRequest) WebRequest.Create(Url);
			request.Method = "POST";
			request.ContentType = "text/xml";
			request.UserAgent = UserAgent;
			request.ContentLength = data.Length;
			using (Stream stream = request.GetRequestStream())
			{
				stream.Write(data, 0, data.Length);
			}

			XmlDocument response = new XmlDocument();
			try
			{
				using (WebResponse webResponse = request.GetResponse())
				{
					response.Load(webResponse.GetResponseStream());
				}
			}
			catch (WebException e) when (e.Status == WebExceptionStatus.ProtocolError)
			{
				throw new XmlRpcServerException(((HttpWebResponse) e.Response).StatusDescription, e);
			}
			catch (XmlException e)
			{
				throw new XmlRpcIllFormedXmlException("Response from server does not contain valid XML.", e);
			}

			XmlNode fault = response.SelectSingleNode("/methodResponse/fault/value");
			if (fault != null)
			{
				Fault f = (Fault) ReadValue(fault, typeof(Fault));
				throw new XmlRpcFaultException(f.faultCode, f.faultString);
			}
			XmlNode value = response.SelectSingleNode("/methodResponse/params/param/value");
			if (value == null)
			{
				throw new XmlRpcIllFormedXmlException("Response from server is not an XML-RPC methodResponse.", null);
			}
			return ReadValue(value, method.ReturnType);
		}

		private static void WriteValue(StringBuilder xml, object o)
		{
			xml.Append("<value>");
			if (o is bool)
			{
				xml.Append("<boolean>" + ((bool) o ? "1" : "0") + "</boolean>");
			}
			else if (o is int)
			{
				xml.Append("<int>" + o + "</int>");
			}
			else if (o is Array)
			{
				xml.Append("<array><data>");
				foreach (object item in (Array) o)
				{
					WriteValue(xml, item);
				}
				xml.Append("</data></array>");
			}
			else if (o == null || o is string)
			{
				xml.Append("<string>" + SecurityElement.Escape((string) o) + "</string>");
			}
			else
			{
				// Any other value is written as a struct of its public fields, unlike XML-RPC.NET,
				// which writes double as <double> and DateTime as <dateTime.iso8601>.
				xml.Append("<struct>");
				foreach (FieldInfo field in o.GetType().GetFields())
				{
					object member = field.GetValue(o);
					if (member != null)
					{
						xml.Append("<member><name>" + field.Name + "</name>");
						WriteValue(xml, member);
						xml.Append("</member>");
					}
				}
				xml.Append("</struct>");
			}
			xml.Append("</value>");
		}

		// Builds the declared type from a <value>: a scalar is converted to that type, a struct
		// member that the type lacks is ignored, and a field that the reply lacks keeps its default.
		private static object ReadValue(XmlNode value, Type type)
		{
			if (type.IsArray)
			{
				XmlNodeList items = value.SelectNodes("array/data/value");
				Array array = Array.CreateInstance(type.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++)
				{
					array.SetValue(ReadValue(items[i], type.GetElementType()), i);
				}
				return array;
			}
			if (value["struct"] != null)
			{
				object o = Activator.CreateInstance(type);
				foreach (XmlNode member in value["struct"].SelectNodes("member"))
				{
					FieldInfo field = type.GetField(member["name"].InnerText);
					if (field != null)
					{
						field.SetValue(o, ReadValue(member["value"], field.FieldType));
					}
				}
				return o;
			}
			string text = type == typeof(string) ? value.InnerText : value.InnerText.Trim();
			if (type == typeof(bool))
			{
				return text == "1" || text == "true";
			}
			if (type == typeof(DateTime))
			{
				return DateTime.ParseExact(text, new string[] { "yyyyMMdd'T'HH:mm:ss", "yyyyMMdd'T'HH:mm:ss'Z'", "yyyy-MM-dd'T'HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
			}
			// The XML-RPC type tag is not checked: the text is converted to the declared type,
			// where XML-RPC.NET throws a type mismatch when tag and type differ.
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
	}
}

// Stand-in for the client side of hessiancsharp, the Hessian RPC library the service calls its
// server through (ServerMan.cs): CHessianProxyFactory, CHessianMethodCaller(factory, Uri),
// DoHessianMethodCall(MethodInfo, object[]) and NoInternetSuspected. The call is written in
// Hessian 1.0 binary (CHessianOutput), POSTed to the Uri, and the reply read back (CHessianInput).
using System;
using System.IO;
using System.Net;
using System.Reflection;
using hessiancsharp.io;

namespace hessiancsharp.client
{
	/// <summary>
	/// Made once per call by the caller and handed to CHessianMethodCaller; it holds no settings.
	/// </summary>
	public class CHessianProxyFactory
	{
	}

	/// <summary>
	/// Calls one method of the Hessian service at a Uri.
	/// </summary>
	public class CHessianMethodCaller
	{
		private readonly CHessianProxyFactory m_Factory;
		private readonly Uri m_Uri;
		private bool m_NoInternetSuspected;

		public CHessianMethodCaller(CHessianProxyFactory _Factory, Uri _Uri)
		{
			m_Factory = _Factory;
			m_Uri = _Uri;
		}

		/// <summary>
		/// True when the last call returned null because no HTTP answer came back at all.
		/// </summary>
		public bool NoInternetSuspected
		{
			get { return m_NoInternetSuspected; }
		}

		/// <summary>
		/// Calls _Method by name with _Args and returns the reply, an object of the type the reply
		/// names. A connection that does not get through returns null and sets
		/// NoInternetSuspected; a Hessian fault, an HTTP error or a reply that is not Hessian throws.
		/// </summary>
		public object DoHessianMethodCall(MethodInfo _Method, object[] _Args)
		{
			m_NoInternetSuspected = false;
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(m_Uri);
			req.Method = "POST";
			req.ContentType = "x-application/hessian";
			try
			{
				using (Stream reqStream = req.GetRequestStream())
				{
					new CHessianOutput(reqStream).WriteCall(_Method.Name, _Args);
				}
				using (WebResponse res = req.GetResponse())
				using (Stream resStream = res.GetResponseStream())
				{
					return new CHessianInput(new BufferedStream(resStream)).ReadReply(_Method.ReturnType);
				}
			}
			catch (WebException e) when (e.Response == null)
			{
				m_NoInternetSuspected = true;
				return null;
			}
		}
	}
}

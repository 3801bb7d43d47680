// Stand-in for Microsoft.WindowsCE.Forms (the .NET Compact Framework's device forms library):
// MessageWindow, Message and InputPanel, with the members the project calls.
// A MessageWindow is a UDP socket on 127.0.0.1; its port is its Hwnd. It registers itself as a
// file named by the port in the folder msgwindows under the temp folder, where PostMessage in the
// coredll stand-in finds the windows of a broadcast. Each datagram (msg uint32, wParam int64,
// lParam int64, little endian) is handed to WndProc on the thread that created the window, so
// that thread runs a message loop.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
	public struct Message
	{
		public IntPtr HWnd;
		public int Msg;
		public IntPtr WParam;
		public IntPtr LParam;
		public IntPtr Result;

		public static Message Create(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
		{
			Message m = new Message();
			m.HWnd = hWnd;
			m.Msg = msg;
			m.WParam = wparam;
			m.LParam = lparam;
			return m;
		}
	}

	public class MessageWindow : IDisposable
	{
		private readonly UdpClient m_Socket;
		private readonly Control m_Invoker;
		private readonly string m_RegFile;
		private readonly IntPtr m_Hwnd;
		private volatile bool m_Disposed = false;

		public MessageWindow()
		{
			m_Invoker = new Control();
			m_Invoker.CreateControl();
			IntPtr handle = m_Invoker.Handle;
			m_Socket = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
			m_Hwnd = new IntPtr(((IPEndPoint)m_Socket.Client.LocalEndPoint).Port);
			string folder = Path.Combine(Path.GetTempPath(), "msgwindows");
			Directory.CreateDirectory(folder);
			m_RegFile = Path.Combine(folder, m_Hwnd.ToString());
			File.WriteAllText(m_RegFile, string.Empty);
			Thread receiver = new Thread(Receive);
			receiver.IsBackground = true;
			receiver.Start();
		}

		public IntPtr Hwnd
		{
			get { return m_Hwnd; }
		}

		private void Receive()
		{
			IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
			while (!m_Disposed)
			{
				byte[] d;
				try
				{
					d = m_Socket.Receive(ref from);
				}
				catch (Exception)
				{
					if (m_Disposed)
						return;
					continue;
				}
				if (d.Length < 20)
					continue;
				Message m = Message.Create(m_Hwnd, BitConverter.ToInt32(d, 0),
					new IntPtr(BitConverter.ToInt64(d, 4)), new IntPtr(BitConverter.ToInt64(d, 12)));
				try
				{
					m_Invoker.BeginInvoke((MethodInvoker)delegate { Deliver(m); });
				}
				catch (Exception)
				{
				}
			}
		}

		private void Deliver(Message m)
		{
			if (!m_Disposed)
				WndProc(ref m);
		}

		protected virtual void WndProc(ref Message m)
		{
		}

		public void Dispose()
		{
			if (m_Disposed)
				return;
			m_Disposed = true;
			try
			{
				File.Delete(m_RegFile);
			}
			catch (Exception)
			{
			}
			m_Socket.Close();
		}
	}

	/// <summary>
	/// The soft input panel. This machine has a keyboard, so it only keeps its state.
	/// </summary>
	public class InputPanel
	{
		private bool m_Enabled = false;

		public bool Enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}
}

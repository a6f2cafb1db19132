/*
 * Serves a zip holding template.html from a local HTTP server, points the program at it with the
 * BOBBUILDER_TEMPLATE_URL environment variable, and checks that New with DownloadTemplate on fills
 * the document from the template while leaving it unchanged. The variable, the option and the
 * server are reset in finally.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace BobBuilder.Tests
{
	public class TemplateTests
	{
		[Fact]
		public void NewUsesTheTemplateDownloadedFromTheSetAddress()
		{
			// Port 0 lets the system pick a free port. The probe releases it so HttpListener can
			// use it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			MemoryStream zip = new MemoryStream();
			// IsStreamOwner = false lets disposing the archive finish the zip without closing the
			// MemoryStream that is read later.
			using (ZipOutputStream archive = new ZipOutputStream(zip) { IsStreamOwner = false })
			{
				archive.PutNextEntry(new ZipEntry("template.html"));
				byte[] html = Encoding.UTF8.GetBytes("<h2>From the template</h2>");
				archive.Write(html, 0, html.Length);
			}

			HttpListener server = new HttpListener();
			server.Prefixes.Add("http://127.0.0.1:" + port + "/");
			server.Start();
			// Answers exactly one request. The wait below checks that it was made within five
			// seconds.
			Task serving = Task.Run(() =>
			{
				HttpListenerContext context = server.GetContext();
				context.Response.OutputStream.Write(zip.ToArray(), 0, (int)zip.Length);
				context.Response.Close();
			});
			try
			{
				Environment.SetEnvironmentVariable("BOBBUILDER_TEMPLATE_URL", "http://127.0.0.1:" + port + "/template.zip");
				Glob.Options.DownloadTemplate = true;
				using (Window window = new Window())
				{
					Controller.Execute(window.Form, new Command.New());
					Assert.Equal("<h2>From the template</h2>", Controller.CurrentDocument.Text);
					Assert.False(Controller.CurrentDocument.HasChanged);
				}
				Assert.True(serving.Wait(5000));
			}
			finally
			{
				Glob.Options.DownloadTemplate = false;
				Environment.SetEnvironmentVariable("BOBBUILDER_TEMPLATE_URL", null);
				server.Close();
			}
		}
	}
}

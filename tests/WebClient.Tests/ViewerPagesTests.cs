using System;
using System.IO;
using System.Net;
using System.Text;
using Xunit;

namespace WebClient.Tests
{
    public class ViewerPagesTests
    {
        static string Info(string text) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)); }

        [Fact]
        public void DefaultBuildsTheViewerParametersFromTheQueryTheSessionOrNeither()
        {
            string ini = Path.Combine(WebHost.Service, "../../Config/NiwInfo.ini");
            string saved = File.ReadAllText(ini);
            File.WriteAllText(ini, saved.Replace("MasterPort=4505", "MasterPort=4515"));
            try
            {
                using (var host = new WebHost("WEBCLIENTCCWEB"))
                {
                    string page;
                    Assert.Equal(HttpStatusCode.OK, host.Get("Default.aspx?info=" + Info("id=admin;pwd=secret;mode=live"), out page));
                    Assert.Contains("value=\"port=4515,id=admin,pw=secret,ipaddress=127.0.0.1,mode=1\"", page);
                    host.Get("Default.aspx?info=" + Info("id=admin;pwd=secret;mode=setup"), out page);
                    Assert.Contains(",mode=3\"", page);

                    host.Get("Default.aspx", out page);
                    Assert.Contains("value=\"port=4515,ipaddress=127.0.0.1\"", page);

                    host.Get("Login.aspx?ID=user1&PW=pw1&MODE=2&PERMISSION=7", out page);
                    host.Get("Default.aspx", out page);
                    Assert.Contains("value=\"port=4515,id=user1,pw=pw1,ipaddress=127.0.0.1,mode=2,permission=7\"", page);
                    host.Get("ActiveX/Setup.aspx", out page);
                    Assert.Contains("id=user1,pw=pw1,ipaddress=127.0.0.1,mode=3,isactivex=1,permission=7\"", page);

                    host.Get("Login.aspx", out page);
                    host.Get("Default.aspx", out page);
                    Assert.Contains("value=\"port=4515,ipaddress=127.0.0.1\"", page);

                    // the viewers post the login as a form, out of the URL
                    host.Get("Login.aspx", out page, "ID=user2&PW=pw2&");
                    host.Get("Default.aspx", out page);
                    Assert.Contains("value=\"port=4515,id=user2,pw=pw2,ipaddress=127.0.0.1\"", page);
                }
            }
            finally
            {
                File.WriteAllText(ini, saved);
            }
        }

        [Fact]
        public void TheOtherPagesAnswer()
        {
            using (var host = new WebHost("WEBCLIENTCCWEB"))
            {
                string page;
                Assert.Equal(HttpStatusCode.OK, host.Get("About.aspx?ver=1.0", out page));
                // the build date: the day the page's assembly was built
                Assert.Contains(string.Format("Version 1.0 ({0:yyyyMMdd})", File.GetLastWriteTime(Path.Combine(WebHost.Service, "../../Web/WEBCLIENTCCWEB/bin/WEB_CLIENT_CC_WEB.dll"))), page);
                foreach (string url in new[] { "ActiveX/Live.aspx", "ActiveX/Search.aspx", "ActiveX/Login.aspx", "ActiveX/index.aspx", "ActiveX/CheckTrustZone.aspx" })
                    Assert.Equal(HttpStatusCode.OK, host.Get(url, out page));
                host.Get("ActiveX/Live.aspx", out page);
                Assert.Contains("value=\"port=4505,id=,pw=,ipaddress=127.0.0.1,mode=1,isactivex=1,permission=-1\"", page);
            }
        }
    }
}

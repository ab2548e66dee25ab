using System;
using System.Net;
using Xunit;

namespace CGI.Tests
{
    /// <summary>Each command through /cgi-bin/CGIServer.cgi as the host serves it, logged in to the master as the mobile clients do (Digest).</summary>
    [Collection("master")]
    public class CGITests
    {
        private readonly Master m;
        public CGITests(Master master) { m = master; }

        private string Get(string query)
        {
            string body;
            Assert.Equal(HttpStatusCode.OK, m.Web.Get(query, m.Admin.m_strName, m.Admin.m_strPassword, out body));
            return body;
        }

        [Fact]
        public void WithoutCredentialsAWrongPasswordOrAnUnknownUserUnauthorized()
        {
            string body;
            Assert.Equal(HttpStatusCode.Unauthorized, m.Web.Get("msubmenu=sysinfo&action=view", null, null, out body));
            Assert.Equal(HttpStatusCode.Unauthorized, m.Web.Get("msubmenu=sysinfo&action=view", m.Admin.m_strName, m.Admin.m_strPassword + "x", out body));
            Assert.Equal(HttpStatusCode.Unauthorized, m.Web.Get("msubmenu=sysinfo&action=view", "nosuchuser", "x", out body));
            // The failed password query closes the page's own session: the next request makes a new one.
            Assert.Matches(@"(?m)^model_name:", Get("msubmenu=sysinfo&action=view"));
        }

        [Fact]
        public void SysinfoAnswersModelVersionAndTimeZone()
        {
            string body = Get("msubmenu=sysinfo&action=view");
            Assert.Matches(@"(?m)^model_name:\S", body);
            Assert.Matches(@"(?m)^version:\S", body);
            Assert.Matches(@"(?m)^gmt:GMT[+-]\d\d:00\r$", body);
        }

        [Fact]
        public void CameraAndProfileListTheMastersCameras()
        {
            string body = Get("msubmenu=camera&action=view&ch=all");
            Assert.Contains("_name:" + m.Camera.m_strName + "\r\n", body);
            body = Get("msubmenu=profile&action=view&ch=all");
            Assert.Matches(@"(?m)^ch\d+_ptz:\d\r$", body);
        }

        [Fact]
        public void UserAndGroupListUsersAndGroups()
        {
            Assert.Contains("id:" + m.Admin.m_strName + "\r\n", Get("msubmenu=user&action=view"));
            Assert.Matches(@"(?m)^name:[^\r]+\r\nlive:[01]\r\n", Get("msubmenu=group&action=view"));
        }

        [Fact]
        public void MobileSessionAddReturnsAKeyAndDelDropsIt()
        {
            string body = Get(string.Format("msubmenu=mobilesession&action=add&id={0}&key=phone1", m.Admin.m_strName));
            var key = System.Text.RegularExpressions.Regex.Match(body, @"rnd_skey = (\d+)\r\n");
            Assert.True(key.Success, body);
            Assert.Equal("OK\r\n", Get("msubmenu=mobilesession&action=del&sid=" + key.Groups[1].Value));
            Assert.Equal("NG\r\n", Get("msubmenu=mobilesession&action=del&sid=" + key.Groups[1].Value));
        }

        [Fact]
        public void UnknownMsubmenuAnswersNG()
        {
            Assert.Equal("NG\r\n", Get("msubmenu=nosuchmenu&action=view"));
        }
    }
}

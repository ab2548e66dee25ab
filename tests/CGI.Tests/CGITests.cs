using System;
using System.Net;
using System.Collections.Generic;
using System.Threading;
using CommonLib.Control;
using DataMan.Enumerations;
using Xunit;

namespace CGI.Tests
{
    /// <summary>Each command through /cgi-bin/CGIServer.cgi as the host serves it, logged in to the master as the mobile clients do (Digest).</summary>
    [Collection("master")]
    public class CGITests
    {
        private readonly Master m;
        public CGITests(Master master) { m = master; }

        private string Get(string query, CgiHost web = null)
        {
            string body;
            Assert.Equal(HttpStatusCode.OK, (web ?? m.Web).Get(query, m.Admin.m_strName, m.Admin.m_strPassword, out body));
            return body;
        }

        /// <summary>DataMan raises its events one at a time, in order, as Silverlight's one dispatcher did: a slow handler is never entered twice at once.</summary>
        [Fact]
        public void DataManRaisesResponsesOneAtATimeInOrder()
        {
            var dm = new DataMan.DataMan();
            var codes = new List<ResponseCode>();
            int inside = 0, most = 0;
            dm.Response += (g, s, e) =>
            {
                most = Math.Max(most, Interlocked.Increment(ref inside));
                Thread.Sleep(200);
                lock (codes) codes.Add(e.ResponseCode);
                Interlocked.Decrement(ref inside);
            };
            dm.Connect(7, "127.0.0.1", m.Port, m.Admin.m_strName, m.Admin.m_strPassword, VNPE_MODE.CLIENT_LIVE_PLAYBACK_MODE, ConnectType.TCP);
            try
            {
                Assert.True(Master.WaitFor(() => { lock (codes) return codes.Contains(ResponseCode.Authenticate_OK); }));
                Assert.Equal(1, most);
                lock (codes)
                    Assert.True(codes.IndexOf(ResponseCode.Connect_OK) >= 0 && codes.IndexOf(ResponseCode.Connect_OK) < codes.IndexOf(ResponseCode.Authenticate_OK), string.Join(",", codes));
            }
            finally
            {
                dm.Disconnect(7);
            }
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
            Assert.Matches(@"(?m)^model_name:", body);     // the storage's model: Common/Model, empty here
            Assert.Matches(@"(?m)^version:\S", body);
            Assert.Matches(@"(?m)^gmt:GMT[+-]\d\d:00\r$", body);
        }

        [Fact]
        public void CameraAndProfileListTheMastersCameras()
        {
            string body = Get("msubmenu=camera&action=view&ch=all");
            Assert.Contains("_name:" + m.Camera.m_strName + "\r\n", body);
            body = Get("msubmenu=profile&action=view&ch=all");
            // the camera's live video as created (Master): H.264 (2), 640x480, 15 fps, 2048 kbps
            Assert.Matches(@"(?m)^ch(\d+)_codec:2\r\nch\1_resolution:640x480\r\nch\1_quality:\d*\r\nch\1_ptz:\d\r\nch\1_framerate:15\r\nch\1_bitrate:2048\r$", body);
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

        /// <summary>
        /// What the storage has recorded of the stand-in camera shows in the calendar (today, a local day), the overlap count
        /// and both timelines; the calendar is a new host's first request (its session must reach the storage first).
        /// </summary>
        [Fact]
        public void CalendarTimelineAndOverlapCountShowTheRecording()
        {
            Assert.True(Master.WaitFor(m.Recorded), "the storage recorded nothing");
            DateTime now = DateTime.Now;
            const string all = "1111111111111111";
            string body;
            using (var web = new CgiHost())
                body = Get(string.Format("msubmenu=calendar&action=view&ch={0}&year={1}&mon={2}", all, now.Year, now.Month), web);
            Assert.Matches(@"^calendar=[01]{31}$", body);
            Assert.Equal('1', body["calendar=".Length + now.Day - 1]);
            Assert.Equal('0', body["calendar=".Length + (now.Day == 1 ? 1 : now.Day - 2)]);
            Assert.Matches(@"^num=[1-9]", Get(string.Format("msubmenu=overlapcount&action=view&date={0:yyyy/MM/dd}", now)));
            string day = now.ToString("yyyyMMdd");
            Assert.Matches(@"(?m)^\d+,\d," + day + @"\d{6},[01]," + day + @"\d{6},[01]\r$",
                Get(string.Format("msubmenu=timeline&action=view&ch={0}&date={1}&stime=000000&etime=235959&overlap=0", all, day)));
            Assert.Matches(@"(?m)^\d+," + day + @"\d{6},[01]," + day + @"\d{6},[01]\r$",
                Get(string.Format("msubmenu=timeline2&action=view&ch={0}&date={1}&stime=000000&etime=235959&overlap=0", all, day)));
        }

        /// <summary>
        /// A PTZ move on channel 0 reaches the camera the camera list names channel 0 (a channel with no camera answers NG);
        /// the move with stop (the *_STOP variant) moves it, then stops it.
        /// </summary>
        [Fact]
        public void PtzMoveReachesTheCameraAndItsStopVariantStopsIt()
        {
            Assert.True(Master.WaitFor(m.Recorded), "the storage did not connect the camera");
            Assert.Contains("ch1_name:" + m.Camera.m_strName + "\r\n", Get("msubmenu=camera&action=view&ch=0"));
            Assert.Equal("NG\r\n", Get("move=up&ch=1"));
            int n = Moves().Count;
            Assert.Equal("OK\r\n", Get("move=up&ch=0"));
            Assert.True(Master.WaitFor(() => Moves().Count > n));
            // Channel 0 of the device, moving up at the default speed.
            Assert.Equal(new[] { 0, (int)PTZ_ACTION.UP, 50 }, Moves()[n]);

            n = Moves().Count;
            Assert.Equal("OK\r\n", Get("move=up&move2=stop&ch=0"));
            Assert.True(Master.WaitFor(() => Moves().Count > n + 1));
            Assert.Equal((int)PTZ_ACTION.UP, Moves()[n][1]);
            Assert.Equal((int)PTZ_ACTION.STOP, Moves()[n + 1][1]);
        }

        private System.Collections.Generic.List<int[]> Moves()
        {
            lock (m.CameraDevice.PtzMoves)
                return new System.Collections.Generic.List<int[]>(m.CameraDevice.PtzMoves);
        }

        [Fact]
        public void UnknownMsubmenuAnswersNG()
        {
            Assert.Equal("NG\r\n", Get("msubmenu=nosuchmenu&action=view"));
        }
    }
}

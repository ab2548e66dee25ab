using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonLib;
using CommonLib.Control;
using CommonLib.Units;
using DllDBMan;
using Xunit;

namespace DBMan.Tests
{
    /// <summary>
    /// Starts the DB manager once on a new database file in a temporary folder, as the service does on first start.
    /// </summary>
    public class DBFixture : IDisposable
    {
        public readonly string DBFile;
        private readonly string m_strDir;

        public DBFixture()
        {
            // A fresh GUID folder per fixture keeps test runs from sharing a database. The
            // "system" subfolder does not exist yet.
            m_strDir = Path.Combine(Path.GetTempPath(), "dbman-tests-" + Guid.NewGuid().ToString("N"));
            DBFile = Path.Combine(m_strDir, "system", "NIW_DB.mdb");
            Assert.Equal((int)RET_TYPE.RET_SUCCESS, DBManager.GetInstance().StartServiceEx(DBFile));
        }

        public void Dispose()
        {
            // The service is stopped before the folder is deleted, so the database file is no
            // longer held open.
            DBManager.GetInstance().StopService();
            Directory.Delete(m_strDir, true);
        }
    }

    /// <summary>
    /// One database is shared by every test in this class. Tests therefore find their rows by UID
    /// rather than by count.
    /// </summary>
    public class DBManTests : IClassFixture<DBFixture>
    {
        private readonly DBFixture m_fixture;

        public DBManTests(DBFixture fixture)
        {
            m_fixture = fixture;
        }

        private static RET_TYPE Send(QUERY_MODE mode, BaseObj qryObj, out List<BaseObj> lstData)
        {
            RequestDBObj req = new RequestDBObj();
            req.m_nQryMode = mode;
            req.m_qryObj = qryObj;
            // Request returns an int that maps onto RET_TYPE. The rows land in req.m_lstData.
            RET_TYPE ret = (RET_TYPE)DBManager.GetInstance().Request(req);
            lstData = req.m_lstData;
            return ret;
        }

        private static RET_TYPE Send(QUERY_MODE mode, BaseObj qryObj)
        {
            List<BaseObj> lstData;
            return Send(mode, qryObj, out lstData);
        }

        private static List<T> List<T>(QUERY_MODE mode, BaseObj qryObj = null) where T : BaseObj
        {
            List<BaseObj> lstData;
            Assert.Equal(RET_TYPE.RET_SUCCESS, Send(mode, qryObj, out lstData));
            // OfType keeps only rows of T. The user query's list also holds the groups as User,
            // since the admin group UID is found among them.
            return lstData.OfType<T>().ToList();
        }

        private static Camera NewCamera(string strName)
        {
            Camera cam = new Camera();
            cam.m_nType = UNIT_TYPE.CAMERA;
            cam.m_strName = strName;
            cam.m_strDescription = "";
            cam.m_Record.m_nScheduleUID = 2;
            return cam;
        }

        [Fact]
        public void FirstStartCreatesTheDatabaseWithTheDefaultAdmin()
        {
            Assert.True(File.Exists(m_fixture.DBFile));

            User admin = List<User>(QUERY_MODE.QM_SELECT_USER_GROUP_LIST_and_USER_LIST).Single(u => u.m_nUID == DEF_NETWORK.DEFAULT_ADMIN_UID);
            Assert.Equal("admin", admin.m_strName);
            Assert.Equal("4321", admin.m_strPassword);
            Assert.Equal(DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID, admin.m_nParentLID);

            StorageServer storage = List<StorageServer>(QUERY_MODE.QM_SELECT_STORAGE_SERVER_LIST).Single();
            Assert.Equal(DEF_NETWORK.LOCAL_STORAGE_UID, storage.m_nUID);
            Assert.Equal(DEF_NETWORK.DEFAULT_CONTROL_STORAGE_PORT, storage.m_NetworkInfo.m_nStorageControlPort);
        }

        [Fact]
        public void CameraIsCreatedListedUpdatedAndDeleted()
        {
            Camera cam = NewCamera("Gate");
            Assert.Equal(RET_TYPE.RET_SUCCESS, Send(QUERY_MODE.QM_CREATE_CAMERA, cam));
            // A successful create writes the new UID back into the object passed in.
            uint nUID = cam.m_nUID;
            Assert.True(nUID > DEF_NETWORK.LOCAL_STORAGE_UID);

            Camera listed = List<Camera>(QUERY_MODE.QM_SELECT_CAMERA_LIST).Single(c => c.m_nUID == nUID);
            Assert.Equal("Gate", listed.m_strName);
            Assert.Equal(2u, listed.m_Record.m_nScheduleUID);

            listed.m_strName = "Back door";
            // The update stores 42 as given; it does not need to name an existing alarm input.
            listed.m_lstLinkedAlarmInUID.Add(42);
            Assert.Equal(RET_TYPE.RET_SUCCESS, Send(QUERY_MODE.QM_UPDATE_CAMERA, listed));

            listed = List<Camera>(QUERY_MODE.QM_SELECT_CAMERA_LIST).Single(c => c.m_nUID == nUID);
            Assert.Equal("Back door", listed.m_strName);
            Assert.Equal(new List<uint> { 42 }, listed.m_lstLinkedAlarmInUID);

            Assert.Equal(RET_TYPE.RET_SUCCESS, Send(QUERY_MODE.QM_DELETE_UNIT_WITH_UID, listed));
            Assert.DoesNotContain(List<Camera>(QUERY_MODE.QM_SELECT_CAMERA_LIST), c => c.m_nUID == nUID);
        }

        [Fact]
        public void UserIsCreatedListedUpdatedAndDeleted()
        {
            User user = new User();
            user.m_nType = UNIT_TYPE.USER;
            user.m_nDepthL = 2;
            user.m_nParentLID = DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID;
            user.m_strName = "operator";
            user.m_strDescription = "";
            user.m_strPassword = "first";
            // m_nDepthL 2 with the admin group as parent makes this a user under that group.
            Assert.Equal(RET_TYPE.RET_SUCCESS, Send(QUERY_MODE.QM_CREATE_USER_GROUP, user));

            List<User> lstUser = List<User>(QUERY_MODE.QM_SELECT_USER_GROUP_LIST_and_USER_LIST);
            User listed = lstUser.Single(u => u.m_nUID == user.m_nUID);
            Assert.Equal("first", listed.m_strPassword);
            // A user takes the camera rights of its group.
            Assert.Same(lstUser.Single(u => u.m_nUID == DEF_NETWORK.DEFAULT_ADMIN_GROUP_UID).m_lstAuthCameraUID, listed.m_lstAuthCameraUID);

            listed.m_strPassword = "second";
            Assert.Equal(RET_TYPE.RET_SUCCESS, Send(QUERY_MODE.QM_UPDATE_USER_GROUP, listed));
            Assert.Equal("second", List<User>(QUERY_MODE.QM_SELECT_USER_GROUP_LIST_and_USER_LIST).Single(u => u.m_nUID == user.m_nUID).m_strPassword);

            Assert.Equal(RET_TYPE.RET_SUCCESS, Send(QUERY_MODE.QM_DELETE_UNIT_WITH_UID, listed));
            Assert.DoesNotContain(List<User>(QUERY_MODE.QM_SELECT_USER_GROUP_LIST_and_USER_LIST), u => u.m_nUID == user.m_nUID);
        }

        [Fact]
        public void ScheduleIsCreatedListedUpdatedAndDeleted()
        {
            ScheduleRecord schedule = new ScheduleRecord();
            schedule.m_nType = UNIT_TYPE.SCHEDULE_RECORD;
            schedule.m_strName = "Office hours";
            schedule.m_strDescription = "";
            ScheduleLine line = new ScheduleLine();
            line.m_nDayOfWeek = 1;
            line.m_nStartHour = 8;
            line.m_nEndHour = 18;
            // Lines are filed under their day index, which matches m_nDayOfWeek.
            schedule.m_aScheduleLineList[1].Add(line);
            Assert.Equal(RET_TYPE.RET_SUCCESS, Send(QUERY_MODE.QM_CREATE_SCHEDULE, schedule));

            ScheduleRecord listed = List<ScheduleRecord>(QUERY_MODE.QM_SELECT_SCHEDULE_LIST).Single(s => s.m_nUID == schedule.m_nUID);
            Assert.Equal(18, listed.m_aScheduleLineList[1].Single().m_nEndHour);

            // The lines are replaced as a whole: Monday's window moves to Tuesday.
            ScheduleLine moved = listed.m_aScheduleLineList[1][0];
            listed.m_aScheduleLineList[1].Clear();
            moved.m_nDayOfWeek = 2;
            listed.m_aScheduleLineList[2].Add(moved);
            // The update replaces all stored lines. Day 1 must come back empty, not keep the old
            // window.
            Assert.Equal(RET_TYPE.RET_SUCCESS, Send(QUERY_MODE.QM_UPDATE_SCHEDULE, listed));

            listed = List<ScheduleRecord>(QUERY_MODE.QM_SELECT_SCHEDULE_LIST).Single(s => s.m_nUID == schedule.m_nUID);
            Assert.Empty(listed.m_aScheduleLineList[1]);
            Assert.Equal(8, listed.m_aScheduleLineList[2].Single().m_nStartHour);

            Assert.Equal(RET_TYPE.RET_SUCCESS, Send(QUERY_MODE.QM_DELETE_UNIT_WITH_UID, listed));
            Assert.DoesNotContain(List<ScheduleRecord>(QUERY_MODE.QM_SELECT_SCHEDULE_LIST), s => s.m_nUID == schedule.m_nUID);
        }

        [Fact]
        public void EmailRuleIsCreatedListedUpdatedAndDeleted()
        {
            Email email = new Email();
            email.m_nType = UNIT_TYPE.EMAIL;
            email.m_strName = "Alarm mail";
            email.m_strDescription = "";
            email.m_strSenderServer = "127.0.0.1";
            Assert.Equal(RET_TYPE.RET_SUCCESS, Send(QUERY_MODE.QM_CREATE_EMAIL, email));

            Email listed = List<Email>(QUERY_MODE.QM_SELECT_EMAIL_LIST).Single(e => e.m_nUID == email.m_nUID);
            Assert.Equal("127.0.0.1", listed.m_strSenderServer);
            Assert.Empty(listed.m_lstReceiver);

            EmailReceiver receiver = new EmailReceiver();
            // The receiver belongs to the rule through m_nParentLID. Its m_nUID points at the
            // default admin user.
            receiver.m_nParentLID = listed.m_nUID;
            receiver.m_nUID = DEF_NETWORK.DEFAULT_ADMIN_UID;
            receiver.m_strAddress = "guard@localhost";
            listed.m_lstReceiver.Add(receiver);
            listed.m_nSMTPPort = 2525;
            Assert.Equal(RET_TYPE.RET_SUCCESS, Send(QUERY_MODE.QM_UPDATE_EMAIL, listed));

            listed = List<Email>(QUERY_MODE.QM_SELECT_EMAIL_LIST).Single(e => e.m_nUID == email.m_nUID);
            Assert.Equal(2525, listed.m_nSMTPPort);
            Assert.Equal("guard@localhost", listed.m_lstReceiver.Single().m_strAddress);

            Assert.Equal(RET_TYPE.RET_SUCCESS, Send(QUERY_MODE.QM_DELETE_UNIT_WITH_UID, listed));
            Assert.DoesNotContain(List<Email>(QUERY_MODE.QM_SELECT_EMAIL_LIST), e => e.m_nUID == email.m_nUID);
        }

        [Fact]
        public void LogOlderThanTheDurationIsTrimmed()
        {
            DateTime tNow = DateTime.UtcNow;
            // One entry is 10 days old and one is 1 minute old. With a 7-day duration, only the
            // first must go.
            foreach (DateTime tLog in new[] { tNow.AddDays(-10), tNow.AddMinutes(-1) })
            {
                Log log = new Log();
                log.m_nType = LOG_TYPE.SERVICE_START;
                log.m_nTime = log.m_nStartTime = log.m_nEndTime = tLog;
                log.m_strDescription = log.m_strUser = log.m_strWhat = log.m_strBefore = log.m_strAfter = "";
                Assert.Equal(RET_TYPE.RET_SUCCESS, Send(QUERY_MODE.QM_CREATE_LOG, log));
            }

            SystemCfg cfg = new SystemCfg();
            cfg.m_nLogDuration = 7;
            Assert.Equal(RET_TYPE.RET_SUCCESS, Send(QUERY_MODE.QM_DELETE_LOG_WITH_DURATION, cfg));

            SystemLog search = new SystemLog();
            search.m_tStart = tNow.AddDays(-30);
            search.m_tEnd = tNow.AddDays(1);
            search.m_LogFilter = LOG_FILTER_TYPE.SYSTEM;
            // Single relies on the 1-minute-old entry being the only SYSTEM log left in the 30-day
            // range.
            Log kept = List<Log>(QUERY_MODE.QM_SELECT_LOG_LIST, search).Single();
            // Compared to the second, since the stored time comes back without the sub-second
            // part.
            Assert.Equal(tNow.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss"), kept.m_nTime.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        [Fact]
        public void ParameterWithoutValueFailsTheCreate()
        {
            Camera cam = NewCamera("No remote name");
            // A null field leaves a procedure parameter without a value. The create fails with
            // RET_ERROR_INPUT_VALUE and leaves no row.
            cam.m_strRemoteName = null;

            Assert.Equal(RET_TYPE.RET_ERROR_INPUT_VALUE, Send(QUERY_MODE.QM_CREATE_CAMERA, cam));
            Assert.DoesNotContain(List<Camera>(QUERY_MODE.QM_SELECT_CAMERA_LIST), c => c.m_strName == "No remote name");
        }
    }
}

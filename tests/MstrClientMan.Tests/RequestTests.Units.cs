using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonLib;
using CommonLib.Units;
using DataMan.Enumerations;
using DataMan.EventArgs;
using DataMan.Structs;
using Xunit;

namespace MstrClientMan.Tests
{
    public partial class RequestTests
    {
        [Fact]
        public void ScheduleHolidayAndEmailCreatedChangedAndDeleted()
        {
            Answers a = LoggedIn();
            using (a.C)
            using (Client b = LoggedIn(false).C)
            {
                CreateModifyDelete(a, b, new VNP_SCHEDULE { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_SCHEDULE, name = Encoding.UTF8.GetBytes("sched-crud") },
                    (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_SCHEDULE, QUERY_MODE.QM_SELECT_SCHEDULE_LIST);
                CreateModifyDelete(a, b, new VNP_HOLIDAY { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_HOLIDAY, name = Encoding.UTF8.GetBytes("holiday-crud") },
                    (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_HOLIDAY, QUERY_MODE.QM_SELECT_HOLIDAY_LIST);
                CreateModifyDelete(a, b, new VNP_EMAIL { type = (byte)VNPE_DEVICE_TYPE.VNP_OTYPE_EMAIL, name = Encoding.UTF8.GetBytes("mail-crud") },
                    (byte)VNPE_SUB_COMMAND_ID.CMD_SUB_EMAIL, QUERY_MODE.QM_SELECT_EMAIL_LIST);
            }
        }
    }
}

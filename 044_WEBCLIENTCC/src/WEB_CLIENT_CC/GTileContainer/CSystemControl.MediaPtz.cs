/*
 * Opens and closes camera media on the tiles of a 1-, 4- or 9-way grid, sends PTZ, preset, swing,
 * pattern, scan and tour commands for the camera on the selected tile, and runs the connect,
 * UI-mode and division-change flows. procStart leads to procConnect, then procModeChange and
 * ModeChange, which close all tiles and call RequestMediaOpen for each tile to fill. Tile state
 * lives in the TileInfos and StreamBuffers singletons and in _isRunning, which is indexed by
 * tileID - 1. The saved live layout (division, per-tile cameras, selected tile, sequencing, mode)
 * is read from and written to IsolatedStorageSettings.SiteSettings. Each outcome is reported by
 * passing a UIEventArgs to em when em is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DataMan;
using DataMan.Enumerations;
using DataMan.DbIntermediate;
using DataMan.Structs;
using System.Windows.Threading;

using System.IO.IsolatedStorage;
using System.Windows.Browser;
using System.Xml.Serialization;

using CommonClassLibrary.CommonWindow;

using WEB_CLIENT_CC;
using WEB_CLIENT_CC.Structs;

using LangLib_SL;

using WEB_CLIENT_CC.SearchControls;
using WEB_CLIENT_CC.MediaPlayerCtl;

namespace WEB_CLIENT_CC.GTileContainer
{
    public partial class CSystemControl
    {
        #region Media Media Members

        /// <summary>
        /// Works out one status for the camera and then records it on the tile. VIDEO_OFF overrides
        /// every other status, even for an offline camera. COVERT replaces CONNECT only when the
        /// camera is online with covert_on TRUE and the user lacks the "without metadata" right for
        /// the current mode. For example, an online covert camera in LIVE mode for a user who holds
        /// RIGHT_CLIENT_LIVE_WITHOUT_METADATA stays CONNECT and is opened. Only the CONNECT case
        /// actually starts media; every other case marks the tile and notifies with the tile ID
        /// alone.
        /// </summary>
        public void RequestMediaOpen(int tileID, int cameraID, int mediaType, int startTime, int endTime, int recordingIndex, int trackID = -1)
        {
            CAMERA_STATUS status = CAMERA_STATUS.UNKNOWN;
            // If the ID does not resolve to a VNP_CAMERA, the method returns without touching the
            // tile or raising any event.
            VNP_CAMERA camera = dm.GetObject((int)OBJECT_TYPE.OBJECT_CAMERA, (uint)cameraID) as VNP_CAMERA;

            if (camera == null)
            {
                return;
            }

            // The online bit is tested as a flag inside the status word, so other bits set in
            // status do not affect the result.
            if ((camera.status & (int)OBJECT_STATUS.MOS_BFLAG_ONLINE) == (int)OBJECT_STATUS.MOS_BFLAG_ONLINE)
            {
                status = CAMERA_STATUS.CONNECT;
                if (camera.covert_on == (int)TriState.TRUE)
                {
                    if (!((_mode == UI_MODE.LIVE && (_userPermission & (int)NVR_USER_RIGHT.RIGHT_CLIENT_LIVE_WITHOUT_METADATA) != 0) || (_mode == UI_MODE.SEARCH && (_userPermission & (int)NVR_USER_RIGHT.RIGHT_CLIENT_PLAYBACK_WITHOUT_METADATA) != 0)))
                    {
                        status = CAMERA_STATUS.COVERT;
                    }
                }
            }
            else
            {
                status = CAMERA_STATUS.DISCONNECT;
            }

            if (camera.video_on == (int)TriState.FALSE)
            {
                status = CAMERA_STATUS.VIDEO_OFF;
            }

            switch (status)
            {
                case CAMERA_STATUS.CONNECT:
                    if (em != null)
                    {
                        UIEventArgs args = new UIEventArgs();
                        args.Description = UI_RESPONSE.MEDIA_PLAYREADY;
                        args.Data = new int[] { tileID, cameraID };                        
                        em(this, args);
                    }

                    // The tile record must be set first, because the TileInfo fetched on the next
                    // line is the one this call has just filled.
                    TileInfos.Instance.SetTileInfo(tileID, camera, TILE_STATUS.MEDIA_PLAYREADY, GetActiveIndexToCameraID((int)camera.uid), trackID);

                    TileInfo tinfo = TileInfos.Instance.GetTileInfoToTileID(tileID);

                    // The media ID is the zero-based tile index. For example, tile 3 uses media 2.
                    // RequestMediaClose treats any _mediaID >= 0 as open media.
                    tinfo._mediaID = tinfo._tileID - 1;
                    tinfo.MediaType = mediaType;

                    // A fresh sequence number is registered on the tile before the open is
                    // executed, so the tile holds it while the open is in flight.
                    ushort seq1 = DataMan.Seq.Increment();
                    tinfo.AddSeq(seq1);

                    // Media is enabled here only for a tile whose _isRunning slot is false. An
                    // already running tile keeps its current m_bIsEnableMedia value.
                    if (_isRunning[tinfo._tileID - 1] == false)
                    {
                        tinfo.m_bIsEnableMedia = true;
                    }                    

                    tinfo.OnExexute(TILE_EXECUTE.MEDIAOPEN);

                    break;
                case CAMERA_STATUS.DISCONNECT:
                    TileInfos.Instance.SetTileInfo(tileID, camera, TILE_STATUS.DISCONNECTED, GetActiveIndexToCameraID((int)camera.uid), trackID);

                    if (em != null)
                    {
                        UIEventArgs args = new UIEventArgs();
                        args.Description = UI_RESPONSE.MEDIA_DISCONNECTED;
                        args.Data = tileID; 
                        em(this, args);
                    }

                    break;
                case CAMERA_STATUS.COVERT:
                    TileInfos.Instance.SetTileInfo(tileID, camera, TILE_STATUS.COVERT, GetActiveIndexToCameraID((int)camera.uid), trackID);

                    if (em != null)
                    {
                        UIEventArgs args = new UIEventArgs();
                        args.Description = UI_RESPONSE.MEDIA_COVERT;
                        args.Data = tileID; 
                        em(this, args);
                    }
                    break;
                case CAMERA_STATUS.VIDEO_OFF:
                    TileInfos.Instance.SetTileInfo(tileID, camera, TILE_STATUS.VIDEO_OFF, GetActiveIndexToCameraID((int)camera.uid), trackID);

                    if (em != null)
                    {
                        UIEventArgs args = new UIEventArgs();
                        args.Description = UI_RESPONSE.MEDIA_VIDEO_OFF;
                        args.Data = tileID; 
                        em(this, args);
                    }
                    break;
                default :
                    TileInfos.Instance.SetTileInfo(tileID, null, TILE_STATUS.EMPTY, 0,0);
                    break;
            }

        }

        /// <summary>
        /// Tears a tile down in a fixed order. It clears I-frame-only mode, resets the play state
        /// and speeds, and marks the slot as not running. It then sends a close only if a media ID
        /// is assigned, and finally always empties the local stream buffer. This means a tile that
        /// was never opened still gets its buffer and counters cleared.
        /// </summary>
        public void RequestMediaClose(int tileID)
        {
            // The IFrameOnlyModeChanged notification is sent only when SetOnlyIframe reports true
            // for this tile.
            if (StreamBuffers.Instance.SetOnlyIframe(tileID, false))
            {
                if (em != null)
                {
                    UIEventArgs args = new UIEventArgs();
                    args.Description = UI_RESPONSE.IFrameOnlyModeChanged;
                    args.Data = tileID; 
                    em(this, args);
                }
            }

            TileInfo tinfo = TileInfos.Instance.GetTileInfoToTileID(tileID);
            tinfo.m_ePrePlayState = SEARCH_PLAYSTATE.NONE;
            tinfo.m_ePlayState = SEARCH_PLAYSTATE.NONE;
            tinfo.m_nPrePlaySpeed = 0;
            tinfo.m_nPlaySpeed = 0;

            _isRunning[tileID - 1] = false;

            if (tinfo._mediaID >= 0)
            {
                ushort seq = DataMan.Seq.Increment();
                // When the return value is -1, the sequence is kept on the tile for the pending
                // reply. Any other return drops it, and the close is still treated as done.
                int ret = dm.RequestMediaClose(tinfo._mediaID, seq);

                switch (ret) {
                    case -1:
                        // Response Waiting
                        tinfo.AddSeq(seq);
                        break;
                }

                // Resetting to -1 makes a second close on the same tile skip the request and the
                // MEDIACLOSE_OK event.
                tinfo._mediaID = -1;

                if (em != null)
                {
                    UIEventArgs args = new UIEventArgs();
                    args.Description = UI_RESPONSE.MEDIACLOSE_OK;
                    args.Data = new int[] { tileID, 0 };
                    em(this, args);
                }

            }

            ClearStreamBuffer(tileID);
        }

        /// <summary>
        /// 타일의 로컬버퍼를 싹 지운다
        /// </summary>
        /// <param name="tileID">비우고자 하는 타일의 번호</param>
        private void ClearStreamBuffer(int tileID)
        {
            TileInfo tinfo = TileInfos.Instance.GetTileInfoToTileID(tileID);
            // The codec type and total frame count are zeroed together with the buffer, so the
            // tile's counters describe an empty buffer.
            tinfo.m_nCodecType = 0;
            tinfo.m_nTotalFrameCount = 0;

            StreamBuffers.Instance.ClearStreamBuffer(tileID);
        }
        #endregion

        #region Media Media Members
        /// <summary>
        /// Both arrays must be non-null, or an ArgumentNullException is thrown. Two empty arrays
        /// compare as equal, and the loop stops at the first mismatching byte.
        /// </summary>
        public static bool ArraysEqual(byte[] ba1, byte[] ba2)
        {
            if (ba1 == null)
                throw new ArgumentNullException("ba1");
            if (ba2 == null)
                throw new ArgumentNullException("ba2");

            // length of arrays
            int n1 = ba1.Length;
            int n2 = ba2.Length;

            // different lengths => not the same
            if (n1 != n2)
            {
                return false;
            }

            // compare byte for byte.
            for (int i = 0; i < n1; i++)
            {
                if (ba1[i] != ba2[i])
                {
                    return false;
                }
            }
            // if we get here, they must be the same!
            return true;
        }
        #endregion

        #region User Control Members

        /// <summary>
        /// Sends a directional, zoom, focus or iris command to the camera on the selected tile at a
        /// fixed speed of 50. Each PTZ_CMD maps to a byte code. PTZ_STOP, PTZ_FOCUS_STOP and any
        /// unlisted command all send 0.
        /// </summary>
        public void PTZControl(PTZ_CMD cmd)
        {
            // Every control method in this region reads the camera from the selected tile, so a
            // tile must be selected beforehand. A _cameraID of 0 is sent as is.
            uint cameraID = (uint)TileInfos.Instance.GetSelectedTileInfo()._cameraID;
            int speed = 50;
            byte reserved = 0;

            switch (cmd)
            {
                case PTZ_CMD.PTZ_DOWN: reserved = 2; break;
                case PTZ_CMD.PTZ_DOWN_LEFT: reserved = 7; break;
                case PTZ_CMD.PTZ_DOWN_RIGHT: reserved = 8; break;
                case PTZ_CMD.PTZ_FOCUS_FAR: reserved = 12; break;
                case PTZ_CMD.PTZ_FOCUS_NEAR: reserved = 11; break;
                case PTZ_CMD.PTZ_FOCUS_STOP: reserved = 0; break;
                case PTZ_CMD.PTZ_FREE_MOVE: reserved = 16; break;
                case PTZ_CMD.PTZ_IRIS_CLOSE: reserved = 15; break;
                case PTZ_CMD.PTZ_IRIS_OPEN: reserved = 14; break;
                case PTZ_CMD.PTZ_LEFT: reserved = 3; break;
                case PTZ_CMD.PTZ_RIGHT: reserved = 4; break;
                case PTZ_CMD.PTZ_SPEED_ZOOM_IN: reserved = 17; break;
                case PTZ_CMD.PTZ_SPEED_ZOOM_OUT: reserved = 18; break;
                case PTZ_CMD.PTZ_STOP: reserved = 0; break;
                case PTZ_CMD.PTZ_UP: reserved = 1; break;
                case PTZ_CMD.PTZ_UP_LEFT: reserved = 5; break;
                case PTZ_CMD.PTZ_UP_RIGHT: reserved = 6; break;
                case PTZ_CMD.PTZ_ZOOM_IN: reserved = 9; break;
                case PTZ_CMD.PTZ_ZOOM_OUT: reserved = 10; break;
                default: reserved = 0; break;
            }

            dm.RequestPTZControl((int)OBJECT_TYPE.OBJECT_CAMERA, cameraID, reserved, speed);
        }

        public void GetPresetList()
        {
            uint cameraID = (uint)TileInfos.Instance.GetSelectedTileInfo()._cameraID;
            // Asks for the camera's preset list using index 0, an empty name and a new sequence
            // number. The list itself comes back outside this method.
            dm.RequestPreset((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)nvrPresetActionTypes.ACTION_GET_LIST, 0, "", (ushort)DataMan.Seq.Increment());
        }

        /// <summary>
        /// Maps the action string to a preset request, and the match is case-sensitive. "stop"
        /// sends no preset request; it sends PTZ code 0 at speed 10 instead. An unrecognised string
        /// sends nothing at all.
        /// </summary>
        public void PresetControl(string action, int idx, string presetName)
        {
            uint cameraID = (uint)TileInfos.Instance.GetSelectedTileInfo()._cameraID;

            switch (action)
            {
                case "add":
                    dm.RequestPreset((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)nvrPresetActionTypes.ACTION_ADD, (int)idx, presetName, (ushort)DataMan.Seq.Increment());
                    break;
                case "del":
                    dm.RequestPreset((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)nvrPresetActionTypes.ACTION_DEL, (int)idx, presetName, (ushort)DataMan.Seq.Increment());
                    break;
                case "delAll":
                    dm.RequestPreset((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)nvrPresetActionTypes.ACTION_DEL_ALL, (int)idx, presetName, (ushort)DataMan.Seq.Increment());
                    break;
                case "move":
                    dm.RequestPreset((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)nvrPresetActionTypes.ACTION_MOVE, (int)idx, presetName, (ushort)DataMan.Seq.Increment());
                    break;
                case "start":
                    dm.RequestPreset((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)nvrPresetActionTypes.ACTION_START, (int)idx, presetName, (ushort)DataMan.Seq.Increment());
                    break;
                case "stop":
                    dm.RequestPTZControl((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)0, 10);
                    break;
            }
        }

        /// <summary>
        /// The flag is inverted relative to its name: false starts swing number 1, and true stops
        /// it by sending PTZ code 0 at speed 10. PatternControl, ScanControl and TourControl below
        /// follow the same rule.
        /// </summary>
        public void AutopanControl(bool action)
        {
            uint cameraID = (uint)TileInfos.Instance.GetSelectedTileInfo()._cameraID;

            if (action == false) {
                dm.RequestSwing((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)nvrPresetActionTypes.ACTION_START, (int)1, "", (ushort)DataMan.Seq.Increment());
            } else {
                dm.RequestPTZControl((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)0, 10);
            }
        }

        public void PatternControl(bool action)
        {
            uint cameraID = (uint)TileInfos.Instance.GetSelectedTileInfo()._cameraID;

            if (action == false)
            {
                dm.RequestPattern((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)nvrPresetActionTypes.ACTION_START, (int)1, "", (ushort)DataMan.Seq.Increment());
            }
            else
            {
                dm.RequestPTZControl((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)0, 10);
            }
        }

        public void ScanControl(bool action)
        {
            uint cameraID = (uint)TileInfos.Instance.GetSelectedTileInfo()._cameraID;

            if (action == false)
            {
                dm.RequestScan((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)nvrPresetActionTypes.ACTION_START, (int)1, "", (ushort)DataMan.Seq.Increment());
            }
            else
            {
                dm.RequestPTZControl((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)0, 10);
            }
        }

        public void TourControl(bool action)
        {
            uint cameraID = (uint)TileInfos.Instance.GetSelectedTileInfo()._cameraID;

            if (action == false)
            {
                dm.RequestTour((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)nvrPresetActionTypes.ACTION_START, (int)1, "", (ushort)DataMan.Seq.Increment());
            }
            else
            {
                dm.RequestPTZControl((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, (byte)0, 10);
            }
        }

        /// <summary>
        /// Passes the coordinates and zoom through unchanged. Any scaling into camera space has to
        /// be done by the caller.
        /// </summary>
        public void PowerPTZ(int x, int y, uint zoom)
        {
            uint cameraID = (uint)TileInfos.Instance.GetSelectedTileInfo()._cameraID;
            dm.RequestPowerPTZ((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, x, y, zoom);
        }

        public void PowerPTZ_Zoom1x()
        {
            uint cameraID = (uint)TileInfos.Instance.GetSelectedTileInfo()._cameraID;
            dm.RequestPowerPTZ_Zoom1x((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID);
        }

        /// <summary>
        /// Sends the selection rectangle (x1,y1)-(x2,y2) together with the two sets of width and
        /// height values. The receiving side relies on these sizes to relate the rectangle to the
        /// video frame.
        /// </summary>
        public void PowerPTZ_AreaZoom(int x1, int y1, int x2, int y2, int tw, int th, int frame_tw, int frame_th)
        {
            uint cameraID = (uint)TileInfos.Instance.GetSelectedTileInfo()._cameraID;
            dm.RequestPowerPTZ_AreaZoom((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, x1, y1, x2, y2, tw, th, frame_tw, frame_th);
        }

        public void PowerPTZ_AreaZoomABS(int pan, int tilt, int zoom, int reserved)
        {
            uint cameraID = (uint)TileInfos.Instance.GetSelectedTileInfo()._cameraID;
            dm.RequestPowerPTZ_AreaZoomABS((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, pan, tilt, zoom, reserved);
        }

        public void MenuControl(MENU_DIRECTION cmd)
        {
            uint cameraID = (uint)TileInfos.Instance.GetSelectedTileInfo()._cameraID;
            // Convert.ToByte turns the enum's underlying value into a byte. It throws
            // OverflowException if that value is negative or above 255.
            byte reserved = Convert.ToByte(cmd);
            dm.RequestPTZMenuControl((int)NVR_OBJECT_TYPES.OBJECT_CAMERA, cameraID, reserved);
        }
        #endregion

        /// <summary>
        /// Copies every field of the timezone reply into _timezone_info as an int. procStart later
        /// forwards this data with the DSTDATA event, so this should be called before procStart.
        /// Convert.ToInt32 throws if a source value does not fit in an int.
        /// </summary>
        public void SetTimeZoneInfo(VNP_RES_TIMEZONE_INFO info)
        {
            _timezone_info.bias = Convert.ToInt32(info.bias);
            _timezone_info.daylight_bias = Convert.ToInt32(info.daylight_bias);
            _timezone_info.daylight_day = Convert.ToInt32(info.daylight_day);
            _timezone_info.daylight_dayOfweek = Convert.ToInt32(info.daylight_dayOfweek);
            _timezone_info.daylight_hour = Convert.ToInt32(info.daylight_hour);
            _timezone_info.daylight_month = Convert.ToInt32(info.daylight_month);
            _timezone_info.standard_bias = Convert.ToInt32(info.standard_bias);
            _timezone_info.standard_day = Convert.ToInt32(info.standard_day);
            _timezone_info.standard_dayOfweek = Convert.ToInt32(info.standard_dayOfweek);
            _timezone_info.standard_hour = Convert.ToInt32(info.standard_hour);
            _timezone_info.standard_month = Convert.ToInt32(info.standard_month);
        }

        public void procStart()
        {
            // The permission is pushed to TileInfos before connecting, so the tiles opened during
            // procConnect already see it.
            TileInfos.Instance.UserPermisson = _userPermission;

            // The _IsObjectListOK flag makes only the first procStart after construction or after
            // procEnd run the connect flow. Later calls only resend DSTDATA.
            if (_IsObjectListOK == false)
            {
                _IsObjectListOK = true;

                procConnect();
            }

            if (em != null)
            {
                UIEventArgs args = new UIEventArgs();
                args.Data = _timezone_info;
                args.Description = UI_RESPONSE.DSTDATA;
                em(this, args);
            }
        }


        /// <summary>
        /// Clears both connection flags so the next procStart connects again. It also stops
        /// sequencing and all four timers, but leaves open media untouched.
        /// </summary>
        public void procEnd()
        {
            _IsObjectListOK = false;
            _IsConnect = false;

            if (_Sequencing == true)
            {
                StopSequence();
            }

            _AutoRefreshTimer.Stop();
            _SeqTimer.Stop();
            _RecordingTimer.Stop();
            _frameTimer.Stop();
        }

        private void procConnect()
        {
            if (_IsConnect == false)
            {                
                try
                {
                    // The SiteSettings indexer throws when a key is missing, for example on a
                    // first run with nothing saved. In that case control jumps to the catch block.
                    IsolatedStorageSettings settings = IsolatedStorageSettings.SiteSettings;

                    if (_mode == UI_MODE.LIVE)
                    {
                        // The saved live layout is read before procModeChange, because
                        // ModeChange's LIVE branch reopens tiles from these fields.
                        _Live_preDivisionMode = (DIVISION_MODE)settings["DivisionMode"];
                        _Live_preTileCamerainfo = (int[])settings["TileInfo"];
                        _Live_preSelectTile = (int)settings["SelectedTile"];
                    }

                    procModeChange(_mode);
                    _IsConnect = true;

                    // Enables media on tiles 1 through 9, which covers the largest division,
                    // MODE_9.
                    for (int i = 1; i < 10; i++)
                    {
                        TileInfo tileinfo = TileInfos.Instance.GetTileInfoToTileID(i);
                        tileinfo.m_bIsEnableMedia = true;
                    }                    

                    if (em != null)
                    {
                        UIEventArgs args = new UIEventArgs();
                        args.Description = UI_RESPONSE.NVR_CONNECT;
                        em(this, args);
                    }

                    if (_mode == UI_MODE.LIVE)
                    {
                        // _preSequencing is cleared before StartSequence, so the saved flag does
                        // not carry over as in-memory state.
                        _preSequencing = (bool)settings["IsSequencing"];

                        if (_preSequencing == true)
                        {
                            _preSequencing = false;
                            StartSequence();
                        }
                    }
                }
                catch (Exception e)
                {
                    // The fallback repeats the connect steps without restoring the saved layout.
                    // The _Live_pre* fields keep whatever values they held before.
                    procModeChange(_mode);
                    _IsConnect = true;

                    for (int i = 1; i < 10; i++)
                    {
                        TileInfo tileinfo = TileInfos.Instance.GetTileInfoToTileID(i);
                        tileinfo.m_bIsEnableMedia = true;
                    }

                    if (em != null)
                    {
                        UIEventArgs args = new UIEventArgs();
                        args.Description = UI_RESPONSE.NVR_CONNECT;
                        em(this, args);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the new time mode and notifies with it in Cmd. Nothing else in the file reads
        /// _timemode.
        /// </summary>
        public void procTimeModeChange(TIME_MODE mode)
        {
            _timemode = mode;

            if (em != null)
            {
                UIEventArgs args = new UIEventArgs();
                args.Description = UI_RESPONSE.TIMECHANGED;
                args.Cmd = mode;
                em(this, args);
            }
        }


        /// <summary>
        /// Shows a blocking OK/Cancel box only while recording. It returns false on Cancel. On OK
        /// it stops the recording tile and returns true, and with no recording it returns true
        /// without asking.
        /// </summary>
        private Boolean RecordingError()
        {
            Boolean bRecording = TileInfos.Instance.IsRecording();

            if (bRecording == true)
            {
                //Error
                MessageBoxResult result = MessageBox.Show(LangLib_SL.MultilingualOperation.GetTransText("Recoding is in process. Do you want to stop recording?"), "메세지", (MessageBoxButton)System.Windows.MessageBoxButton.OKCancel);
                switch (result)
                {
                    case MessageBoxResult.Cancel:
                        return false;
                    case MessageBoxResult.OK:
                        procRecordStop(TileInfos.Instance.GetRecordingTileID());
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// With no recording in progress the mode changes at once. While recording, the change
        /// waits for the dialog. On a true result the recording stops and then the mode changes;
        /// otherwise MODECHANGED is raised with _mode unchanged. IsReconnect is not read.
        /// </summary>
        public void procModeChange(UI_MODE mode, bool IsReconnect = false)
        {
            if (TileInfos.Instance.IsRecording() == true)
            {
                ResultMessageBox result =new ResultMessageBox();
                result.TB_MSG.Text = LangLib_SL.MultilingualOperation.GetTransText("Recoding is in process. Do you want to stop recording?");

                result.Closed += delegate(object sender, EventArgs e)
                {
                    ResultMessageBox child = (ResultMessageBox)sender;

                    bool? dialog = child.DialogResult;

                    //예[녹화종료 요청] && 취소 누른 경우 녹화진행
                    if (dialog.GetValueOrDefault() == true && dialog.HasValue == true)
                    {
                        procRecordStop(TileInfos.Instance.GetRecordingTileID());
                        ModeChange(mode);
                        return;
                    }
                    else
                    {
                        if (em != null)
                        {
                            UIEventArgs args = new UIEventArgs();
                            args.Description = UI_RESPONSE.MODECHANGED;
                            em(this, args);
                        }
                    }
                };

                // Show does not wait for the dialog, so the metadata clear below runs before the
                // user answers, even if the mode then stays the same.
                result.Show();
            }
            else
            {
                ModeChange(mode);
            }

            MediaTileInfoData.MediaTileInfoMetaData.Clear();
        }

        /// <summary>
        /// Order matters here. Search authority and sequencing are released while _mode still holds
        /// the old mode, the new mode is saved, and then the grid for the new mode is built.
        /// </summary>
        private void ModeChange(UI_MODE mode)
        {
            if (_mode == UI_MODE.SEARCH)
            {
                _SearchAuthority = false;
                GetAuthority(false);
            }

            if (_Sequencing == true)
            {
                StopSequence();
            }
            
            _mode = mode;

            try
            {
                IsolatedStorageSettings settings = IsolatedStorageSettings.SiteSettings;

                try
                {
                    // The outer catch swallows any storage failure, so a mode that cannot be
                    // persisted still takes effect in memory.
                    settings["Mode"] = _mode;
                }
                catch (Exception err)
                {
                    settings.Add("Mode", _mode);
                }
            }
            catch (Exception e)
            {
            }

            switch (_mode)
            {
                case UI_MODE.LIVE:

                    if (em != null)
                    {
                        UIEventArgs args = new UIEventArgs();
                        args.Description = UI_RESPONSE.MODECHANGED;
                        em(this, args);
                    }

                    // All tiles are closed before the division is set and the tiles are reopened,
                    // so cameras from the previous mode never stay on screen.
                    SetAllMediaClose();
                    SetDivision(_Live_preDivisionMode);

                    int maxview = 0;
                    switch (_Live_preDivisionMode)
                    {
                        case DIVISION_MODE.MODE_1: maxview = 1; break;
                        case DIVISION_MODE.MODE_4: maxview = 4; break;
                        case DIVISION_MODE.MODE_9: maxview = 9; break;
                        default: maxview = 0; break;
                    }

                    int viewcnt = 0;
                    // _Live_preTileCamerainfo is indexed from 0 and tiles from 1, and an entry of
                    // 0 or less means the tile stays empty. For example, MODE_4 with saved values
                    // {5,0,7,0} opens camera 5 on tile 1 and camera 7 on tile 3, so viewcnt is 2.
                    // The array must hold at least maxview entries.
                    for (int tilenum = 0; tilenum < maxview; tilenum++)
                    {
                        if (_Live_preTileCamerainfo[tilenum] > 0)
                        {
                            RequestMediaOpen(tilenum + 1, _Live_preTileCamerainfo[tilenum], 1, 0, 0, 0);
                            viewcnt++;
                        }
                    }

                    // When no saved camera was opened, procChannelSelect(0) gets to fill the grid.
                    if (viewcnt == 0)
                    {
                        procChannelSelect(0);
                    }
                    SelectTile(_Live_preSelectTile, true);
                    
                    break;

                case UI_MODE.SEARCH:

                    if (em != null)
                    {
                        UIEventArgs args = new UIEventArgs();
                        args.Description = UI_RESPONSE.MODECHANGED;
                        em(this, args);
                    }

                    SetAllMediaClose();
                    SetDivision(DIVISION_MODE.MODE_4);
                    SelectTile(1, false);

                    if (em != null)
                    {
                        UIEventArgs args = new UIEventArgs();
                        args.Description = UI_RESPONSE.MODECHANGED;
                        em(this, args);
                    }

                    break;
                // Setup uses a single tile. It opens the setup view for the first activated
                // camera, and does nothing if there are no activated cameras.
                case UI_MODE.SETUP:
                    SetAllMediaClose();
                    SetDivision(DIVISION_MODE.MODE_1);
                    SelectTile(1, false);

                    List<VNP_BASE_UNIT> ret = GetAllActivatedCameras();

                    if (ret.Count > 0)
                    {
                        this.procSetupSelect((int)ret[0].uid);
                    }
                    break;
            }
        }

        public UI_MODE GetMode()
        {
            return _mode;
        }

        /// <summary>
        /// Stores the division and notifies, but does not open or close any media; callers handle
        /// that.
        /// </summary>
        private void SetDivision(DIVISION_MODE divisionmode)
        {
            _divisionmode = divisionmode;
            if (em != null)
            {
                UIEventArgs args = new UIEventArgs();
                args.Description = UI_RESPONSE.DIVISIONCHANGED;
                em(this, args);
            }
        }

        /// <summary>
        /// Takes a 1-based position in the activated camera list and returns that camera's uid. For
        /// example, index 2 gives the second camera. An index of 0 or one past the list returns 0.
        /// The foreach cast throws InvalidCastException if an entry is not a VNP_CAMERA.
        /// </summary>
        public uint GetCameraIDToIndex(int cameraIndex)
        {
            int cam_cnt = 1;
            List<VNP_BASE_UNIT> ret = GetAllActivatedCameras();

            foreach (VNP_CAMERA camera in ret)
            {
                if (cam_cnt == cameraIndex)
                {
                    return camera.uid;
                }
                cam_cnt++;
            }

            return 0;
        }
        /// <summary>
        /// When nothing is recording, the division changes straight away. Otherwise the dialog's
        /// handler decides. If IsRecordstopcheck is set, it changes the division without stopping.
        /// If IsRecordIframeInput is set, it stops and changes at once. Otherwise it opens a
        /// WaitWindow, and the stop and change run when that window closes.
        /// </summary>
        public void procDivisionChange(DIVISION_MODE divisionmode)
        {
            if (TileInfos.Instance.IsRecording() == true)
            {
                ResultMessageBox result = new ResultMessageBox();
                result.TB_MSG.Text = LangLib_SL.MultilingualOperation.GetTransText("Recoding is in process. Do you want to stop recording?");

                result.Closed += delegate(object sender, EventArgs e)
                    {
                        ResultMessageBox child = (ResultMessageBox)sender;

                        bool? dialog = child.DialogResult;

                        //예[녹화종료 요청] && 취소 누른 경우 녹화진행
                        if (dialog.GetValueOrDefault() == true && dialog.HasValue == true)
                        {
                            if (IsRecordstopcheck)
                            {
                                cmdDivisionChange(divisionmode);
                                return;
                            }

                            if (IsRecordIframeInput)
                            {
                                procRecordStop(TileInfos.Instance.GetRecordingTileID());
                                cmdDivisionChange(divisionmode);
                                

                                return;
                            }

                            WaitWindow chld = new WaitWindow();
                            // The timer is started with the WaitWindow before the window is shown,
                            // and the stop and division change run only from its Closed handler.
                            RecordStopTimer_Start(chld);
                            chld.Show();

                            chld.Closed += delegate(object s2, EventArgs e2)
                            {
                                procRecordStop(TileInfos.Instance.GetRecordingTileID());
                                cmdDivisionChange(divisionmode);
                                return;
                            };
                        }
                    };

                //디비전 화면 변경하는 메시지는 라이브 모드에서만 사용한다 20140221
                if (_mode != UI_MODE.SEARCH)
                {
                    result.Show();
                }
            }
            else
            {
                cmdDivisionChange(divisionmode);
            }
        }

        /// <summary>
        /// Acts only in LIVE mode and does nothing in other modes. It applies and persists the
        /// division, then refills the grid around the camera on the selected tile.
        /// </summary>
        private void cmdDivisionChange(DIVISION_MODE divisionmode)
        {
            if (_mode == UI_MODE.LIVE)
            {
                SetDivision(divisionmode);
                _Live_preDivisionMode = divisionmode;

                try
                {
                    IsolatedStorageSettings settings = IsolatedStorageSettings.SiteSettings;

                    try
                    {
                        settings["DivisionMode"] = _Live_preDivisionMode;
                    }
                    catch (Exception err)
                    {
                        settings.Add("DivisionMode", _Live_preDivisionMode);
                    }
                }
                catch (Exception e)
                {
                }
                TileInfo selTileInfo = TileInfos.Instance.GetSelectedTileInfo();
                procLiveDivisionChange(selTileInfo._cameraID);
            }
        }

        /// <summary>
        /// Same 1-based lookup as GetCameraIDToIndex, with the counter incremented before the
        /// comparison, so it returns 0 when the position is out of range.
        /// </summary>
        private uint GetNextCameraID(int cameraIndex)
        {
            List<VNP_BASE_UNIT> ret = GetAllActivatedCameras();

            int cam_cnt = 0;
            foreach (VNP_CAMERA camera in ret)
            {
                cam_cnt++;
                if (cam_cnt == cameraIndex)
                {
                    return camera.uid;
                }
            }
            return 0;
        }

        /// <summary>
        /// Picks the page of activated cameras that contains the current camera, opens that page on
        /// tiles 1..maxview, and selects the tile showing the current camera, or tile 1 if none
        /// does. In single view the page holds just the current index.
        /// </summary>
        private void procLiveDivisionChange(int cameraID)
        {
            int maxview = 0;
            switch (_divisionmode)
            {
                case DIVISION_MODE.MODE_1: maxview = 1; break;
                case DIVISION_MODE.MODE_4: maxview = 4; break;
                case DIVISION_MODE.MODE_9: maxview = 9; break;
                default: maxview = 0; break;
            }

            // The index is looked up before SetAllMediaClose, which clears the tiles.
            int curIndex = GetActiveIndexToCameraID(cameraID);
            SetAllMediaClose();

            List<int> indexs = new List<int>();
            if (maxview > 1)
            {
                List<VNP_BASE_UNIT> ret = GetAllActivatedCameras();

                int j = 0;
                // Cameras are gathered into pages of maxview indexes. When a page is full, the
                // walk stops if curIndex lies between its first and last entries; otherwise a new
                // page starts. For example, with maxview 4 and active indexes 1..10, curIndex 6
                // rejects [1,2,3,4] and stops on [5,6,7,8]. If the camera is on the last, partial
                // page, the walk simply ends holding that page.
                foreach (VNP_CAMERA camera in ret)
                {
                    // 전체 비디오 출력
                    if (j >= maxview)
                    {
                        // indexs[maxview - 1] is in range here, because j reaches maxview only
                        // after exactly maxview indexes have been added since the last clear.
                        if (indexs.Count > 0 && indexs[0] <= curIndex && curIndex <= indexs[maxview - 1])
                        {
                            break;
                        }
                        j = 0;
                        indexs.Clear();
                    }
                    indexs.Add(GetActiveIndexToCameraID((int)camera.uid));
                    j++;
                }
            }
            else
            {
                indexs.Add(curIndex);
            }

            uint nextCameraID = 0;
            uint reservedCameraID = 0;
            bool bNextCamSelectSuc = false;

            for (int i = 1; i <= maxview; i++)
            {
                // A partial last page fills only as many tiles as it has indexes, and the
                // remaining tiles stay closed.
                if (indexs.Count < i) break;
                nextCameraID = GetNextCameraID(indexs[i - 1]);

                if (nextCameraID > 0)
                {
                    RequestMediaOpen(i, (int)nextCameraID, 1, 0, 0, 0);

                    if ((int)nextCameraID == cameraID)
                    {
                        SelectTile(i, false);
                        bNextCamSelectSuc = true;
                    }

                    //SelectTile 호출로 인해 nextCameraID 변경이 발생하여 reserve
                    if (i == 1)
                    {
                        reservedCameraID = nextCameraID;
                    }
                }
            }

            if (bNextCamSelectSuc == false)
            {
                SelectTile(1, false);
            }            

            // LIVE_NEXT carries the camera opened on tile 1, or 0 if tile 1 got none. It is raised
            // only when a page was built.
            if (indexs.Count > 0)
            {
                if (em != null)
                {
                    UIEventArgs args = new UIEventArgs();
                    args.Description = UI_RESPONSE.LIVE_NEXT;
                    args.Data = (int)reservedCameraID;
                    em(this, args);
                }
            }


            // The resulting layout is saved after the tiles are reopened and selected, so what is
            // stored matches the new grid.
            SetSaveCurrentTileInfo();
        }
    }
}

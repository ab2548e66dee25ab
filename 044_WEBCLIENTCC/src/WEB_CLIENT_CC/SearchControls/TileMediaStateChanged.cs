/*
 * Keeps per-tile playback control states that decide which timeline and playback buttons each tile
 * enables. A single instance, reached through Instance, builds TileMediaState objects from a
 * playback status and speed. They are stored in the static TileMediaState.TileStateCollection
 * keyed by TileID, replacing any entry the tile already has. SetTileMediaState and
 * RecordingTileMediaState store what they build. DefaultTileMediaState, DelayTileMediaState and
 * AutoPauseState only return a new state, which a caller can pass to TileMediaStateChangeSave.
 * GetTileMEdiaState reads a stored entry back.
 */
using System;
using System.Linq;
using WEB_CLIENT_CC.GTileContainer;
using WEB_CLIENT_CC.LogInfo;


namespace WEB_CLIENT_CC.SearchControls
{
    public class TileMediaStateChanged
    {
        public static TileMediaStateChanged Instance()
        {
            // Returns the one instance created by the static field initializer of the nested
            // class.
            return Nested.instance;
        }

        /// <summary>
        /// Maps the status and speed to enabled controls through TileMediaTypeEnableControl, then
        /// stores the result under TileID.
        /// </summary>
        public void SetTileMediaState(int TileID, byte TileMediaControlType, int TileMediaControlSpeed, int First_or_Last, bool IsSeekPlay)
        {
            TileMediaState State = new TileMediaState();
            State = TileMediaTypeEnableControl(TileID, TileMediaControlType, TileMediaControlSpeed, First_or_Last, IsSeekPlay);
            TileMediaStateChangeSave(State);
        }

        public TileMediaState GetTileMEdiaState(int TileID)
        {
            // When the collection is null or has no entry for the tile, this newly constructed
            // TileMediaState is returned instead.
            TileMediaState item = new TileMediaState();
            if (TileMediaState.TileStateCollection != null)
            {
                var result = from p in TileMediaState.TileStateCollection
                             where p.TileID.Equals(TileID)
                             select p;
                if (result != null)
                {
                    // If several entries match, the loop keeps the last one.
                    foreach (TileMediaState temp in result)
                    {
                        item = temp;
                    }
                }
            }

            return item;
        }

        /// <summary>
        /// 有對timeline控制結果的通知
        /// </summary>
        public TileMediaState DefaultTileMediaState(int TileID, byte State, int Speed)
        {
            // The returned state is not stored. Every control flag below starts enabled, with the
            // status and speed taken from the arguments.
            bool isTrue = true;
            TileMediaState StateItem = new TileMediaState
            {
                TileID = TileID,
                TileStateType = State,
                TileStateSpeed = Speed,
                IsEnable_FFControl = isTrue,
                IsEnable_FIRSTControl = isTrue,
                IsEnable_FRControl = isTrue,
                IsEnable_LASTControl = isTrue,
                IsEnable_NEXTControl = isTrue,
                IsEnable_PAUSEControl = isTrue,
                IsEnable_PLAYControl = isTrue,
                IsEnable_PREVControl = isTrue,
                IsEnable_REVPLAYControl = isTrue,
                IsEnalblelineSizedown = isTrue,
                IsEnableLlineSizeup = isTrue,
                IsEnable_CustomTimeline = true,
                IsHitTestVisibleTimeline = true,
                IsEnableCBOverlapTrack = true,
            };

            return StateItem;
        }

        /// <summary>
        /// 這個是Recording State
        /// </summary>
        /// <param name="TileID"></param>
        /// <param name="IsRecording"></param>
        /// <returns></returns>
        public TileMediaState RecordingTileMediaState(int TileID, bool IsRecording)
        {
            // Always reports PLAY at speed 1 and stores the result before returning it. While
            // recording, every control set below is disabled. Otherwise those controls are
            // enabled, but the FIRST, LAST, NEXT and PREV step controls are still turned off.
            TileMediaState StateItem = new TileMediaState();
            bool IsEnable = false;

            StateItem.TileID = TileID;
            StateItem.TileStateType = WEB_RESPONSE_STATUS.PLAY;
            StateItem.TileStateSpeed = 1;

            if (IsRecording == true)//錄影中不讓控制
                IsEnable = false;
            else
            {
                IsEnable = true;
            }

            StateItem.IsEnable_FFControl = IsEnable;
            StateItem.IsEnable_FRControl = IsEnable;
            StateItem.IsEnable_PAUSEControl = IsEnable;
            StateItem.IsEnable_PLAYControl = IsEnable;
            StateItem.IsEnable_REVPLAYControl = IsEnable;
            StateItem.IsEnalblelineSizedown = IsEnable;
            StateItem.IsEnableLlineSizeup = IsEnable;
            StateItem.IsEnable_CustomTimeline = IsEnable;

            StateItem.IsHitTestVisibleTimeline = IsEnable;
            StateItem.IsEnableCBOverlapTrack = IsEnable;
            if (IsEnable == true)
            {
                StateItem.IsEnable_PREVControl = false;
                StateItem.IsEnable_FIRSTControl = false;
                StateItem.IsEnable_LASTControl = false;
                StateItem.IsEnable_NEXTControl = false;
            }
            // Stored so that a later GetTileMEdiaState for this tile returns it.
            TileMediaStateChangeSave(StateItem);

            return StateItem;
        }

        /// <summary>
        /// 這個是在play的時候將timeline all control disable
        /// </summary>
        /// <param name="TileID"></param>
        /// <returns></returns>
        public TileMediaState DelayTileMediaState(int TileID)
        {
            // Disables every playback, step and zoom control and timeline hit testing, with status
            // 0 and speed 0. Only the overlap-track control stays enabled, and
            // IsEnable_CustomTimeline is not set. The state is not stored.
            bool isTrue = false;
            TileMediaState StateItem = new TileMediaState
            {
                TileID = TileID,
                TileStateType = 0,
                TileStateSpeed = 0,
                IsEnable_FFControl = isTrue,
                IsEnable_FIRSTControl = isTrue,
                IsEnable_FRControl = isTrue,
                IsEnable_LASTControl = isTrue,
                IsEnable_NEXTControl = isTrue,
                IsEnable_PAUSEControl = isTrue,
                IsEnable_PLAYControl = isTrue,
                IsEnable_PREVControl = isTrue,
                IsEnable_REVPLAYControl = isTrue,
                IsHitTestVisibleTimeline = isTrue,
                IsEnalblelineSizedown = isTrue,
                IsEnableLlineSizeup = isTrue,
                IsEnableCBOverlapTrack = true,
            };

            return StateItem;
        }

        /// <summary>
        /// 這個是在play的時候進入autopause的timeline state
        /// </summary>
        /// <param name="TileID"></param>
        /// <returns></returns>
        public TileMediaState AutoPauseState(int TileID, byte State, int Speed)
        {
            // Same as DefaultTileMediaState except that IsEnable_CustomTimeline and
            // IsHitTestVisibleTimeline are not set, so they keep TileMediaState's default values.
            // The state is not stored.
            bool isTrue = true;
            TileMediaState StateItem = new TileMediaState
            {
                TileID = TileID,
                TileStateType = State,
                TileStateSpeed = Speed,
                IsEnable_FFControl = isTrue,
                IsEnable_FIRSTControl = isTrue,
                IsEnable_FRControl = isTrue,
                IsEnable_LASTControl = isTrue,
                IsEnable_NEXTControl = isTrue,
                IsEnable_PAUSEControl = isTrue,
                IsEnable_PLAYControl = isTrue,
                IsEnable_PREVControl = isTrue,
                IsEnable_REVPLAYControl = isTrue,
                IsEnalblelineSizedown = isTrue,
                IsEnableLlineSizeup = isTrue,
                IsEnableCBOverlapTrack = isTrue,

            };

            return StateItem;
        }

        /// <summary>
        /// 4 : 無訊號
        /// 5 : 斷訊
        /// 6 : 此攝影機未遠端聯線
        /// </summary>
        /// <param name="TileID"></param>
        /// <returns></returns>
        private TileMediaState TileMediaTypeEnableControl(int TileID, byte State, int Speed, int First_or_Last, bool IsSeekPlay)
        {
            // Each case starts from DefaultTileMediaState with every control enabled and then
            // adjusts it. The true assignments after each call repeat values the default already
            // has.
            TileMediaState StateItem = new TileMediaState();
            switch (State)
            {
                case WEB_RESPONSE_STATUS.PAUSE:
                    // A pause always records speed 0, whatever speed was passed.
                    StateItem = DefaultTileMediaState(TileID, WEB_RESPONSE_STATUS.PAUSE, 0);
                    StateItem.IsHitTestVisibleTimeline = true;
                    break;
                case WEB_RESPONSE_STATUS.PLAY:
                    // Playing at a nonzero speed disables the FIRST, LAST, NEXT and PREV step
                    // controls; for example, PLAY at speed 2 gives status PLAY, speed 2 and the
                    // step controls off. At speed 0 every control stays enabled.
                    if (Speed != 0)
                    {
                        StateItem = DefaultTileMediaState(TileID, WEB_RESPONSE_STATUS.PLAY, Speed);
                        StateItem.IsHitTestVisibleTimeline = true;
                        StateItem.IsEnable_CustomTimeline = true;

                        StateItem.IsEnable_FIRSTControl = false;
                        StateItem.IsEnable_LASTControl = false;
                        StateItem.IsEnable_NEXTControl = false;
                        StateItem.IsEnable_PREVControl = false;
                    }
                    else
                    {
                        StateItem = DefaultTileMediaState(TileID, WEB_RESPONSE_STATUS.PLAY, Speed);
                        StateItem.IsEnable_CustomTimeline = true;
                        StateItem.IsHitTestVisibleTimeline = true;
                    }
                    break;
                // NO_SIGNAL, NO_RECORD and CMU_RESET_NO_CONN keep their own status with speed 0
                // and every control enabled.
                case WEB_RESPONSE_STATUS.NO_SIGNAL:
                    StateItem = DefaultTileMediaState(TileID, WEB_RESPONSE_STATUS.NO_SIGNAL, 0);
                    StateItem.IsEnable_CustomTimeline = true;
                    StateItem.IsHitTestVisibleTimeline = true;
                    break;
                case WEB_RESPONSE_STATUS.NO_RECORD:
                    StateItem = DefaultTileMediaState(TileID, WEB_RESPONSE_STATUS.NO_RECORD, 0);
                    StateItem.IsEnable_CustomTimeline = true;
                    StateItem.IsHitTestVisibleTimeline = true;
                    break;
                case WEB_RESPONSE_STATUS.CMU_RESET_NO_CONN:
                    StateItem = DefaultTileMediaState(TileID, WEB_RESPONSE_STATUS.CMU_RESET_NO_CONN, 0);
                    StateItem.IsEnable_CustomTimeline = true;
                    StateItem.IsHitTestVisibleTimeline = true;
                    break;
                default:
                    // Any other status is stored as PLAY with the caller's speed and every control
                    // enabled.
                    StateItem = DefaultTileMediaState(TileID, WEB_RESPONSE_STATUS.PLAY, Speed);
                    StateItem.IsEnable_CustomTimeline = true;
                    StateItem.IsHitTestVisibleTimeline = true;
                    break;
            }

            return StateItem;
        }

        /// <summary>
        /// 存當前資訊到TileStateCollection
        /// </summary>
        /// <param name="State"></param>
        public void TileMediaStateChangeSave(TileMediaState State)
        {
            // Overwrites every entry whose TileID matches and appends only when none matched, so
            // each tile keeps one entry.
            bool isExit = false;
            if (TileMediaState.TileStateCollection != null)
            {
                for (int i = 0; i < TileMediaState.TileStateCollection.Count; i++)
                {
                    if (State.TileID == TileMediaState.TileStateCollection[i].TileID)
                    {
                        isExit = true;
                        TileMediaState.TileStateCollection[i] = State;
                    }
                }

                if (isExit == false)
                {
                    TileMediaState.TileStateCollection.Add(State);
                }
            }
            else
            {
                TileMediaState.TileStateCollection.Add(State);
            }
        }

        private class Nested
        {
            internal static readonly TileMediaStateChanged instance = new TileMediaStateChanged();
        }
    }
}

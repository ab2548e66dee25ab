/*
 * Pairs an ADPCM step-table index with the current predicted sample value.
 */
using System;


namespace AudioCodec
{
    #region ADPCM state structure
    internal struct ADPCM_State
    {
        public Int32 stepIndex;
        public Int32 prediction;
    };
    #endregion
}

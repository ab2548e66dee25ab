namespace AudioCodec
{
    /// <summary>
    /// Values are the audio encoding IDs used by the G.72x decoder.
    /// </summary>
    public enum G72xDecoderEnum
    {
        AUDIO_ENCODING_ULAW = 1,/* ITU-T G.711 mu-law */
        AUDIO_ENCODING_ALAW = 2,/* ITU-T G.711 A-law */
        AUDIO_ENCODING_LINEAR = 3 /* PCM 2's-complement (0-center) */
    }
}

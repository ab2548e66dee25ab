/*
 * Recording settings kept as public fields extending Baseunit. They cover pre-record, file size,
 * free space, auto-delete, overwrite and recovery values.
 */
namespace SETUP_UI.Common.Structs
{
    public class RecordInfo:Baseunit
    {
        public byte forced_del_rec_file;
        public byte max_pre_rec;
        public uint min_free_space;
        public ushort rec_autodel_duration;
        public ushort rec_file_size;
        public byte use_autodel_recfile;
        public byte use_overwrite;
        public byte use_recover_rec;

    }
}

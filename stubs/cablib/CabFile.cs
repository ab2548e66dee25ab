// Stand-in for the outside CabLib library (no package exists): writes and reads real Microsoft
// cabinet (.cab) files, stored uncompressed (one folder, compression type 0), with only the calls
// 018_DllMstrSysMan makes: CompressToCab for the config export and ExtractFromCab for the import.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CabLib
{
    public class CabFile
    {
        private const int MAX_BLOCK = 32768;

        /// <summary>
        /// fileList holds string[] { path on disk, name inside the cabinet }.
        /// </summary>
        public bool CompressToCab(string strCabPath, ArrayList fileList)
        {
            List<string> names = new List<string>();
            List<byte[]> contents = new List<byte[]>();
            foreach (object item in fileList)
            {
                string[] arFile = (string[])item;
                contents.Add(File.ReadAllBytes(arFile[0]));
                names.Add(arFile[1]);
            }

            int filesSize = 0;
            foreach (string name in names)
                filesSize += 16 + Encoding.ASCII.GetByteCount(name) + 1;
            int total = 0;
            foreach (byte[] data in contents)
                total += data.Length;
            int blocks = (total + MAX_BLOCK - 1) / MAX_BLOCK;
            int coffFiles = 36 + 8;
            int coffData = coffFiles + filesSize;
            int cbCabinet = coffData + blocks * 8 + total;

            using (BinaryWriter w = new BinaryWriter(File.Create(strCabPath)))
            {
                // CFHEADER
                w.Write(Encoding.ASCII.GetBytes("MSCF"));
                w.Write(0u);
                w.Write((uint)cbCabinet);
                w.Write(0u);
                w.Write((uint)coffFiles);
                w.Write(0u);
                w.Write((byte)3);
                w.Write((byte)1);
                w.Write((ushort)1);
                w.Write((ushort)names.Count);
                w.Write((ushort)0);
                w.Write((ushort)0);
                w.Write((ushort)0);
                // CFFOLDER
                w.Write((uint)coffData);
                w.Write((ushort)blocks);
                w.Write((ushort)0);
                // CFFILE
                DateTime now = DateTime.Now;
                ushort date = (ushort)(((now.Year - 1980) << 9) | (now.Month << 5) | now.Day);
                ushort time = (ushort)((now.Hour << 11) | (now.Minute << 5) | (now.Second / 2));
                uint offset = 0;
                for (int i = 0; i < names.Count; i++)
                {
                    w.Write((uint)contents[i].Length);
                    w.Write(offset);
                    w.Write((ushort)0);
                    w.Write(date);
                    w.Write(time);
                    w.Write((ushort)0x20);
                    w.Write(Encoding.ASCII.GetBytes(names[i]));
                    w.Write((byte)0);
                    offset += (uint)contents[i].Length;
                }
                // CFDATA: the files' bytes one after another, cut into blocks of at most 32 KB.
                byte[] all = new byte[total];
                int pos = 0;
                foreach (byte[] data in contents)
                {
                    Buffer.BlockCopy(data, 0, all, pos, data.Length);
                    pos += data.Length;
                }
                for (int b = 0; b < blocks; b++)
                {
                    int len = Math.Min(MAX_BLOCK, total - b * MAX_BLOCK);
                    w.Write(0u);
                    w.Write((ushort)len);
                    w.Write((ushort)len);
                    w.Write(all, b * MAX_BLOCK, len);
                }
            }
            return true;
        }

        /// <summary>
        /// Writes every file of an uncompressed cabinet into strDestDir. False for anything else.
        /// </summary>
        public bool ExtractFromCab(string strCabPath, string strDestDir)
        {
            if (!File.Exists(strCabPath))
                return false;
            using (BinaryReader r = new BinaryReader(File.OpenRead(strCabPath)))
            {
                if (Encoding.ASCII.GetString(r.ReadBytes(4)) != "MSCF")
                    return false;
                r.ReadUInt32();
                r.ReadUInt32();
                r.ReadUInt32();
                uint coffFiles = r.ReadUInt32();
                r.ReadUInt32();
                r.ReadBytes(2);
                ushort cFolders = r.ReadUInt16();
                ushort cFiles = r.ReadUInt16();
                ushort flags = r.ReadUInt16();
                r.ReadUInt16();
                r.ReadUInt16();
                if (flags != 0 || cFolders != 1)
                    return false;
                uint coffCabStart = r.ReadUInt32();
                ushort cCFData = r.ReadUInt16();
                // A compressed cabinet gets false here, unlike CabLib, which extracts compressed
                // cabinets.
                if (r.ReadUInt16() != 0)
                    return false;

                r.BaseStream.Position = coffFiles;
                List<string> names = new List<string>();
                List<uint> sizes = new List<uint>();
                List<uint> offsets = new List<uint>();
                for (int i = 0; i < cFiles; i++)
                {
                    sizes.Add(r.ReadUInt32());
                    offsets.Add(r.ReadUInt32());
                    r.ReadBytes(8);
                    List<byte> name = new List<byte>();
                    byte c;
                    while ((c = r.ReadByte()) != 0)
                        name.Add(c);
                    names.Add(Encoding.ASCII.GetString(name.ToArray()));
                }

                r.BaseStream.Position = coffCabStart;
                MemoryStream folder = new MemoryStream();
                for (int b = 0; b < cCFData; b++)
                {
                    r.ReadUInt32();
                    ushort cbData = r.ReadUInt16();
                    r.ReadUInt16();
                    folder.Write(r.ReadBytes(cbData), 0, cbData);
                }
                byte[] all = folder.ToArray();
                for (int i = 0; i < cFiles; i++)
                {
                    byte[] data = new byte[sizes[i]];
                    Buffer.BlockCopy(all, (int)offsets[i], data, 0, (int)sizes[i]);
                    File.WriteAllBytes(Path.Combine(strDestDir, Path.GetFileName(names[i].Replace('\\', '/'))), data);
                }
            }
            return true;
        }
    }
}

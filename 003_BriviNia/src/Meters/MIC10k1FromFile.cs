using System;
using System.IO;
using BriviNia.CommunicationHandlers.SDS;
using BriviNia.Structures;

namespace BriviNia.Meters
{
    /// <summary>
    /// Reads a MIC-10k1 memory saved as disc images: IMG0 holds the raw pages of the meter's
    /// first disc, IMG1 those of its second disc (the tree and the measurements), 1056 bytes a
    /// page. The logger index file of the first disc is BAGEL.bin beside the images. The result is
    /// the meter's tree (a TreeStructure), given through StructFromFile.
    /// </summary>
    class MIC10k1FromFile
    {
        public delegate void StructureFrom(StructureReadEventArgs structure);

        public event StructureFrom StructFromFile;

        private readonly string _img0Path;
        private readonly string _img1Path;
        private readonly Meter.MeterModel _model;

        public MIC10k1FromFile(string img0Path, string img1Path, Meter.MeterModel model)
        {
            _img0Path = img0Path;
            _img1Path = img1Path;
            _model = model;
        }

        /// <summary>
        /// Raises StructFromFile with the tree read from the images; throws when they hold no tree.
        /// </summary>
        public void Read()
        {
            MIC10k1 meter = new MIC10k1();
            meter.Model = _model;
            // The first disc letter names the images' first disc, the second the other one.
            meter.BasicInformation.Disc = "AB";
            TreeStructure tree = meter.ReadTree(new ImagePages(_img0Path, _img1Path), new ImageFiles(Path.GetDirectoryName(_img0Path)));
            if (tree == null)
            {
                throw new Exception("no tree");
            }
            if (StructFromFile != null)
            {
                StructFromFile(new StructureReadEventArgs(tree));
            }
        }

        /// <summary>
        /// Pages of disc 'A' come from IMG0, all others from IMG1. A page beyond the image end
        /// reads as erased (all bytes 0xFF).
        /// </summary>
        private class ImagePages : SDSver2Raw
        {
            private const int PAGE_SIZE = 1056;

            private readonly string _img0Path;
            private readonly string _img1Path;

            public ImagePages(string img0Path, string img1Path)
            {
                _img0Path = img0Path;
                _img1Path = img1Path;
            }

            public override uint GetFirstPageNumberOfRaw(string discPath)
            {
                return 0;
            }

            public override byte[] ReadPage(string discPath, uint pageNumber)
            {
                using (FileStream image = new FileStream(discPath[0] == 'A' ? _img0Path : _img1Path, FileMode.Open, FileAccess.Read))
                {
                    byte[] page = new byte[PAGE_SIZE];
                    for (int i = 0; i < PAGE_SIZE; i++)
                    {
                        page[i] = 0xFF;
                    }
                    if ((pageNumber + 1L) * PAGE_SIZE <= image.Length)
                    {
                        image.Position = (long)pageNumber * PAGE_SIZE;
                        image.Read(page, 0, PAGE_SIZE);
                    }
                    return page;
                }
            }

            public override bool WritePage(string discPath, uint pageNumber, byte[] data)
            {
                return false;
            }

            public override bool CloseDisc()
            {
                return true;
            }
        }

        /// <summary>
        /// The only file the reading needs is the logger index (".bagel"), saved as BAGEL.bin.
        /// </summary>
        private class ImageFiles : SDSver2File
        {
            private readonly string _folder;

            public ImageFiles(string folder)
            {
                _folder = folder;
            }

            public override byte[] ReadAllBytes(string path)
            {
                string bagel = Path.Combine(_folder, "BAGEL.bin");
                if (path.EndsWith(".bagel") && File.Exists(bagel))
                {
                    return File.ReadAllBytes(bagel);
                }
                return null;
            }

            public override byte[] ReadBytes(string path, uint offset, uint bytesToRead)
            {
                byte[] file = ReadAllBytes(path);
                if (file == null || offset + bytesToRead > file.Length)
                {
                    return null;
                }
                byte[] data = new byte[bytesToRead];
                Array.Copy(file, offset, data, 0, bytesToRead);
                return data;
            }

            public override bool CloseDisc()
            {
                return true;
            }
        }
    }
}

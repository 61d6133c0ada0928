using System;
using System.IO;

class PngExtract
{
    // Pretty self-explanatory. Searches "data" from StartPos,
    // for a byte array identical to "pattern". If it can't
    // find the bytes, it'll return a -1.
    public static int ByteSearch(byte[] data, int StartPos, byte[] pattern)
    {
        int FindPos = -1;
        // The bound keeps x + y inside data for every pattern byte, so no index can overrun.
        for (int x = StartPos; x < (data.Length - (pattern.Length - 1)); x++)
        {
            for (int y = 0; y < pattern.Length; y++)
            {
                if (data[x + y] != pattern[y])
                {
                    FindPos = -1;
                    break;
                }
                // FindPos is set only after each byte matches, so an empty pattern never matches
                // and returns -1.
                FindPos = x;
            }
            if (FindPos != -1) { break; }
        }
        return FindPos;
    }

    private static byte[] IsolateBytes(byte[] data, int StartPos, int EndPos)
    {
        // cacl offset
        int offset = (EndPos - StartPos);
        byte[] rdata = new byte[offset];
        Array.Copy(data, StartPos, rdata, 0, offset);
        return rdata;
    }

    private static void WriteFiles(byte[] data, byte[] header, byte[] end, 
        string path, string ext)
    {
        int FindPos = 0, EndPos = 0;
        while (true)
        {
            // Search resumes after the previous end marker, so an image starting inside one
            // already extracted is never found.
            FindPos = ByteSearch(data, EndPos, header);
            if (FindPos == -1) { return; }
            // The end marker is searched from the header start, so the first marker after that
            // header closes the image.
            EndPos = ByteSearch(data, FindPos, end);
            // Couldn't find the endpos, so we're done.
            if (EndPos == -1) { return; }
            // Preserve the end. Increase by the length of the
            // "end" array.
            EndPos += end.Length;
            byte[] FileData = IsolateBytes(data, FindPos, EndPos);

            // Generate a filename based on FindPos and EndPos
            String FileName;
            // The range is end-exclusive: a header at 0x10 with its end marker at 0x50 gives
            // EndPos 0x58 and the name "0x10 to 0x58.png".
            FileName = "0x" + FindPos.ToString("x").ToUpper() + " to 0x" + 
                EndPos.ToString("x").ToUpper() + "." + ext;
            Console.WriteLine("Extracting: " + FileName);
            File.WriteAllBytes(Path.Combine(path, FileName), FileData);
        }
    }

    static void Main(string[] args)
    {
        if (args.Length == 1)
        {
            byte[] BinaryFile = File.ReadAllBytes(args[0]);
            byte[] PngHeader = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            byte[] PngEnd = { 0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82 };
            String filetype = "png";
            
            WriteFiles(BinaryFile, PngHeader, PngEnd, Path.GetDirectoryName(args[0]), filetype);
        }
        else
        {
            Console.WriteLine("PngExtract 1.0, (c) Sample Author");
            Console.WriteLine("Usage: PngExtract file.bin");
        }
        // Both branches wait for a key so the console stays open.
        Console.WriteLine();
        Console.WriteLine("Press any key . . .");
        Console.ReadKey(true);
    }



}

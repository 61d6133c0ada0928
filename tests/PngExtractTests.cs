/*
 * Checks the built PngExtract program end to end, running it as a child dotnet process and
 * inspecting its console text and the files it writes, and also calls its ByteSearch method
 * directly.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

public class PngExtractTests
{
    // Runs the built program with its input redirected, so its key wait ends at once.
    static string Run(params string[] args)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
        };
        // The program's own assembly path is what dotnet runs, with the test arguments after it.
        start.ArgumentList.Add(typeof(PngExtract).Assembly.Location);
        foreach (string arg in args) start.ArgumentList.Add(arg);
        using Process process = Process.Start(start);
        // Output is read to the end before waiting, so a full output pipe cannot stall the child.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    [Fact]
    public void ExtractsEachPngBesideTheInput()
    {
        byte[] header = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        byte[] end = { 0x49, 0x45, 0x4E, 0x44, 0xAE, 0x42, 0x60, 0x82 };
        byte[] first = header.Concat(new byte[] { 1, 2 }).Concat(end).ToArray();
        byte[] second = header.Concat(end).ToArray();
        string dir = Directory.CreateTempSubdirectory().FullName;
        string input = Path.Combine(dir, "file.bin");
        // Ten zero bytes come first, so the 18-byte first image spans 0xA to 0x1C and the 16-byte
        // second spans 0x1C to 0x2C; the trailing header has no end marker and yields no file.
        File.WriteAllBytes(input, new byte[10].Concat(first).Concat(second).Concat(header).ToArray());

        string output = Run(input);

        Assert.Contains("Extracting: 0xA to 0x1C.png", output);
        Assert.Contains("Extracting: 0x1C to 0x2C.png", output);
        // The input plus two images.
        Assert.Equal(3, Directory.GetFiles(dir).Length);
        Assert.Equal(first, File.ReadAllBytes(Path.Combine(dir, "0xA to 0x1C.png")));
        Assert.Equal(second, File.ReadAllBytes(Path.Combine(dir, "0x1C to 0x2C.png")));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void NoArgumentShowsUsage()
    {
        string output = Run();

        Assert.Contains("Usage: PngExtract file.bin", output);
        Assert.EndsWith("Press any key . . .", output.TrimEnd());
    }

    [Fact]
    public void ByteSearchRules()
    {
        byte[] data = { 1, 2, 1, 2, 3 };
        // A partial match at 0 does not hide the whole one that ends on the last byte.
        Assert.Equal(2, PngExtract.ByteSearch(data, 0, new byte[] { 1, 2, 3 }));
        // From index 3 only two bytes remain, too few for the pattern.
        Assert.Equal(-1, PngExtract.ByteSearch(data, 3, new byte[] { 1, 2, 3 }));
        Assert.Equal(-1, PngExtract.ByteSearch(data, 0, new byte[] { 4 }));
        Assert.Equal(-1, PngExtract.ByteSearch(data, 0, new byte[0]));
    }
}

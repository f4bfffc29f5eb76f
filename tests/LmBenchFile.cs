using System.IO;
using System.Linq;

namespace DoCLite.Tests
{
    /* Writes a small lmbench summary in the layout that LmBenchResults reads. Each time-like
       value is scale * (a row base + its column), so a larger scale is slower everywhere; the
       bandwidth row is (40 / scale) * (column + 1), two of its values ending in K. */
    public static class LmBenchFile
    {
        public static void Write(string path, string type, int scale)
        {
            // The reader takes fixed line indices, so 90 lines pad the file and only the listed
            // ones carry data.
            var lines = Enumerable.Repeat("", 90).ToArray();
            lines[11] = "lmbench_" + type + ".lqd";
            // Rows 18, 60 and 88 carry an extra word before their values.
            lines[18] = "host Linux 3.13 2500 " + Values(scale, 100, 10);
            lines[25] = "host Linux 3.13 " + Values(scale, 200, 5);
            lines[32] = "host Linux 3.13 " + Values(scale, 300, 4);
            lines[39] = "host Linux 3.13 " + Values(scale, 400, 3);
            lines[46] = "host Linux 3.13 " + Values(scale, 500, 3);
            lines[53] = "host Linux 3.13 " + Values(scale, 600, 7);
            lines[60] = "host Linux 3.13 2500 " + Values(scale, 700, 5);
            // Integer division: scale 2 gives "20 40 60 80 100K 120 140 160K 180", and scale 3
            // gives steps of 13.
            lines[81] = "host Linux 3.13 " + string.Join(" ", Enumerable.Range(1, 9).Select(c => 40 / scale * c + (c == 5 || c == 8 ? "K" : "")));
            lines[88] = "host Linux 3.13 2500 " + Values(scale, 800, 4);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, lines);
        }

        static string Values(int scale, int rowBase, int count)
        {
            // Values(2, 100, 10) is "200 202 ... 218".
            return string.Join(" ", Enumerable.Range(rowBase, count).Select(v => v * scale));
        }
    }
}

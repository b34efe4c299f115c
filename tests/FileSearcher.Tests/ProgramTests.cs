/*
 * Checks the whole startup path: it stores a 4 by 5 logo and four bucket keys, then runs the
 * program's entry point on its own thread. It then reads the first window's list and picture.
 */
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace FileSearcher.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void StartShowsTheLogoAndTheBucketFilesInOrder()
        {
            S3FileManagerTests.Start();
            LogoTests.ClearLogo();
            logo.upload_logo(LogoTests.MakeImage(4, 5));
            S3FileManager.Main_new();
            foreach (string key in new[] { "b", "10", "A", "2" })
            {
                S3FileManagerTests.Put(key, key);
            }

            // WinForms needs an STA thread, and the entry point blocks until its window closes.
            Thread start = new Thread(() => typeof(S3FileManager).Assembly.EntryPoint.Invoke(null, null));
            start.SetApartmentState(ApartmentState.STA);
            start.Start();
            // This polls for a window every 100 ms, for at most 300 tries, or 30 seconds.
            for (int wait = 0; wait < 300 && Application.OpenForms.Count == 0; wait++)
            {
                Thread.Sleep(100);
            }
            Form window = Application.OpenForms[0];
            string[] names = null;
            System.Drawing.Image picture = null;
            // Controls belong to the UI thread, so they are read and closed through Invoke.
            // Closing the window ends the entry point so that Join can succeed.
            window.Invoke(new MethodInvoker(() =>
            {
                names = window.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
                picture = window.Controls.OfType<PictureBox>().Single().Image;
                window.Close();
            }));
            Assert.True(start.Join(30000));

            // An ordinal sort would give "10", "2", "A", "b", so the expected list needs digits
            // ordered by value and letters ordered before case.
            Assert.Equal(new[] { "2", "10", "A", "b" }, names);
            Assert.Equal(new System.Drawing.Size(4, 5), picture.Size);
        }
    }
}

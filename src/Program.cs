/*
 * Copies S3 keys from app settings into S3FileManager's statics, runs its setup and logo load,
 * then shows readfiles' object list as a sorted details table below the logo.
 */
using System;
using System.Configuration;
using System.Windows.Forms;

namespace FileSearcher
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            S3FileManager.AWSAccessKey = ConfigurationManager.AppSettings["AWSAccessKey"];
            S3FileManager.AWSSecretKey = ConfigurationManager.AppSettings["AWSSecretKey"];

            S3FileManager.Main_new();
            logo.get_logo();

            ListView files = S3FileManager.readfiles();
            files.Dock = DockStyle.Fill;
            files.View = View.Details;
            foreach (String column in new String[] { "Name", "Size", "ETag", "Owner", "Last Modified", "Type" })
            {
                files.Columns.Add(column);
            }
            files.ListViewItemSorter = new ImageTextComparer();

            PictureBox picture = new PictureBox();
            picture.Dock = DockStyle.Top;
            picture.SizeMode = PictureBoxSizeMode.AutoSize;
            picture.Image = S3FileManager.logo;

            Form form = new Form();
            // The Fill list goes in before the Top picture because WinForms docks later-added
            // controls first, so the picture takes the top strip and the list fills the rest.
            form.Controls.Add(files);
            form.Controls.Add(picture);
            Application.Run(form);
        }
    }
}

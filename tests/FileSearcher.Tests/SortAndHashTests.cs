/*
 * Server-free tests of the row comparer and of the salted MD5 password hash, whose stored form is
 * hash:salt and whose check also takes a bare hash.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Xunit;

// The tests share one bucket, one companyinfo row and the program's static fields.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FileSearcher.Tests
{
    public class SortAndHashTests
    {
        private static ListViewItem Row(string text, int imageIndex)
        {
            ListViewItem item = new ListViewItem(text);
            item.ImageIndex = imageIndex;
            return item;
        }

        [Fact]
        public void RowsSortByImageIndexThenTextIgnoringCaseWithNumbersInOrder()
        {
            // b, with index -1, leads and A, with index 1, trails; at index 0 empty text comes
            // first, digit strings go by value, even 12345678901 past int range, and a precedes B
            // ignoring case.
            ListViewItem[] rows = { Row("A", 1), Row("B", 0), Row("10", 0), Row("a", 0), Row("12345678901", 0), Row("", 0), Row("2", 0), Row("b", -1) };

            Array.Sort(rows, new ImageTextComparer());

            Assert.Equal(new[] { "b", "", "2", "10", "12345678901", "a", "B", "A" }, rows.Select(row => row.Text));
        }

        [Fact]
        public void CreateMakesSaltedMd5ThatChecks()
        {
            string stored = Joomla15PasswordHash.Create("secret");

            string[] parts = stored.Split(':');
            Assert.Equal(32, parts[1].Length);
            // The hash part is the lowercase MD5 hex of the password followed by the salt.
            Assert.Equal(Md5("secret" + parts[1]), parts[0]);
            Assert.True(Joomla15PasswordHash.Check("secret", stored));
            Assert.False(Joomla15PasswordHash.Check("Secret", stored));
        }

        [Fact]
        public void CheckTakesPlainMd5AndRefusesMissingValues()
        {
            Assert.True(Joomla15PasswordHash.Check("secret", Md5("secret")));
            Assert.False(Joomla15PasswordHash.Check("other", Md5("secret")));
            // A null password or an empty stored value throws ArgumentException instead of
            // returning false.
            Assert.Throws<ArgumentException>(() => Joomla15PasswordHash.Check(null, Md5("secret")));
            Assert.Throws<ArgumentException>(() => Joomla15PasswordHash.Check("secret", ""));
        }

        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                // ASCII bytes and two lowercase hex digits per byte give the 32-character form.
                return string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }
    }
}

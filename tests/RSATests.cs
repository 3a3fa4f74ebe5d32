/*
 * Exercises the RSA helpers through key files kept in a fresh temporary folder for each test. One
 * test round-trips text through encryption and signing with generated keys, and checks a missing
 * key file, a damaged ciphertext and a wider key. The other runs GenerateKeyPairAndSave on an STA
 * thread while a Windows Forms timer answers its save dialogs, then uses the two saved files.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using RSA = TwoSided.Tools.RSA;

namespace TwoSided.Tests
{
    public class RSATests : IDisposable
    {
        private string _Folder = Path.Combine(Path.GetTempPath(), "twosided-" + Guid.NewGuid().ToString("N"));

        public RSATests()
        {
            Directory.CreateDirectory(_Folder);
        }

        public void Dispose()
        {
            Directory.Delete(_Folder, true);
        }

        private string WriteKey(string aName, string aKey)
        {
            string FullName = Path.Combine(_Folder, aName);
            File.WriteAllText(FullName, aKey);
            return FullName;
        }

        [Fact]
        public void EncryptDecryptSignAndVerifyWithKeyFiles()
        {
            RSA.KeyPair Pair = RSA.GenerateKeyPair(1024);
            // The full pair goes to the .kez file and the public half to the .pke file; every
            // later call names one of these paths.
            string Private = WriteKey("keys.kez", Pair.PublicAndPrivate);
            string Public = WriteKey("keys.pke", Pair.PublicOnly);
            // The text is longer than 28 characters, so encrypting it takes more than one block.
            string Text = "A text that takes more than one block of 28 characters to hold.";
            string ErrorMessage = "";

            string Cipher = RSA.Encrypt(Text, Public, ref ErrorMessage);
            Assert.Equal(Text, RSA.Decrypt(Cipher, Private, ref ErrorMessage));

            string Signature = RSA.Sign(Text, Private, ref ErrorMessage);
            Assert.True(RSA.Verify(Text, Public, Signature, ref ErrorMessage));
            Assert.False(RSA.Verify(Text + "!", Public, Signature, ref ErrorMessage));
            // A failed verification is an answer, not an error, so ErrorMessage is still empty.
            Assert.Equal("", ErrorMessage);

            // A missing key file gives an empty result and a message that names the file;
            // ErrorMessage keeps that text from here on.
            Assert.Equal("", RSA.Encrypt(Text, Path.Combine(_Folder, "missing.pke"), ref ErrorMessage));
            Assert.Contains("missing.pke", ErrorMessage);

            // A damaged ciphertext is reported, not decrypted forever.
            string Damaged = null;
            // The first 100 characters of the ciphertext serve as damaged input; running on a
            // background thread lets the test fail after ten seconds instead of hanging, and the
            // thread cannot keep the process alive.
            System.Threading.Thread Decrypting = new System.Threading.Thread(delegate() { Damaged = RSA.Decrypt(Cipher.Substring(0, 100), Private, ref ErrorMessage); });
            Decrypting.IsBackground = true;
            Decrypting.Start();
            Assert.True(Decrypting.Join(10000));
            Assert.Equal("", Damaged);

            // 1536-bit blocks end in no Base64 padding.
            RSA.KeyPair Wide = RSA.GenerateKeyPair(1536);
            string WideCipher = RSA.Encrypt(Text, WriteKey("wide.pke", Wide.PublicOnly), ref ErrorMessage);
            Assert.Equal(Text, RSA.Decrypt(WideCipher, WriteKey("wide.kez", Wide.PublicAndPrivate), ref ErrorMessage));
        }

        /// <summary>
        /// Answers the open save dialog: types the next name into its file-name box and clicks Save.
        /// </summary>
        private static void AnswerDialog(string aFileName)
        {
            // Takes the first open form that has both an editable combo box and a button labelled
            // Save; forms that lack either are passed over, and if none has both, nothing is
            // typed.
            foreach (Form anOpenForm in Application.OpenForms)
            {
                ComboBox NameBox = null;
                Button SaveButton = null;
                foreach (Control aControl in AllControls(anOpenForm))
                {
                    if (aControl is ComboBox && ((ComboBox)aControl).DropDownStyle == ComboBoxStyle.DropDown)
                    {
                        NameBox = (ComboBox)aControl;
                    }
                    if (aControl is Button && aControl.Text == "Save")
                    {
                        SaveButton = (Button)aControl;
                    }
                }
                if (NameBox != null && SaveButton != null)
                {
                    NameBox.Text = aFileName;
                    SaveButton.PerformClick();
                    return;
                }
            }
        }

        /// <summary>
        /// Gathers every descendant control depth first, each parent before its own children.
        /// </summary>
        private static Control[] AllControls(Control aParent)
        {
            System.Collections.ArrayList Found = new System.Collections.ArrayList();
            foreach (Control aControl in aParent.Controls)
            {
                Found.Add(aControl);
                Found.AddRange(AllControls(aControl));
            }
            return (Control[])Found.ToArray(typeof(Control));
        }

        [Fact]
        public void GenerateKeyPairAndSaveWritesBothKeyFiles()
        {
            string Private = Path.Combine(_Folder, "mine.kez");
            string Public = Path.Combine(_Folder, "mine.pke");
            // The dialogs are expected in this order: the private key file first, then the public
            // one.
            string[] Answers = new string[] { Private, Public };
            int Answered = 0;
            bool Saved = false;

            System.Threading.Thread UiThread = new System.Threading.Thread(delegate()
            {
                // A Windows Forms timer ticks on the thread that created it, through the message
                // loop that the modal dialog runs, so it can reach the dialog while
                // GenerateKeyPairAndSave is blocked.
                Timer Answerer = new Timer();
                Answerer.Interval = 300;
                Answerer.Tick += delegate
                {
                    // Ticks with no form open, or after both answers have been sent, do nothing;
                    // Answered moves on only when an answer is sent.
                    if (Answered < Answers.Length && Application.OpenForms.Count > 0)
                    {
                        AnswerDialog(Answers[Answered++]);
                    }
                };
                Answerer.Start();
                Saved = RSA.GenerateKeyPairAndSave(1024, new SaveFileDialog());
                Answerer.Stop();
            });
            // Save dialogs need a single-threaded apartment.
            UiThread.SetApartmentState(System.Threading.ApartmentState.STA);
            UiThread.Start();
            Assert.True(UiThread.Join(60000));

            Assert.True(Saved);
            // Only the private key file should hold the <D> element.
            Assert.Contains("<D>", File.ReadAllText(Private));
            Assert.DoesNotContain("<D>", File.ReadAllText(Public));
            string ErrorMessage = "";
            // A round trip through the two saved files shows that they form one pair.
            Assert.Equal("saved", RSA.Decrypt(RSA.Encrypt("saved", Public, ref ErrorMessage), Private, ref ErrorMessage));
        }
    }
}

/*
 * Static helpers around RSACryptoServiceProvider that keep keys as XML strings in files. Key pairs
 * are generated and saved as two files through a dialog, one with the private part and one with
 * only the public part. Every other operation reads its key file again on each call. Encrypt cuts
 * ASCII text into 28-character chunks, encrypts each one with PKCS#1 v1.5 padding and joins the
 * Base64 results; Decrypt cuts that text back apart using a length derived from the key size. Sign
 * and Verify use SHA-1 with Base64 signatures. Errors come back through the ref ErrorMessage, with
 * an empty string or false as the result, except in Sign, which lets exceptions through.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Collections;
using System.Windows.Forms;

namespace TwoSided.Tools
{
    /// <summary>
    /// A class offering shorthand methods to encrypt/decrypt/sign/verify data using an XML-formatted RSA keypair
    /// </summary>
    public class RSA
    {
        public RSA()
        {	
        }

        /// <summary>
        /// Holds the two XML forms of one key: PublicAndPrivate includes the private values needed
        /// by Decrypt and Sign, while PublicOnly is enough for Encrypt and Verify.
        /// </summary>
        public struct KeyPair
        {
            public string PublicOnly;
            public string PublicAndPrivate;
        }

        /// <summary>
        /// Writes the private key file first and then the public key file, each through its own
        /// dialog. It returns false when a write throws, and a failed first write skips the second
        /// dialog. A cancelled dialog skips that file and the method still returns true.
        /// </summary>
        public static bool GenerateKeyPairAndSave(int currentBitStrength, SaveFileDialog saveFileDialog)
        {
            KeyPair MyKeyPair;
            MyKeyPair = GenerateKeyPair(currentBitStrength);

            if (MyKeyPair.PublicAndPrivate ==  "" ||
                MyKeyPair.PublicOnly ==  "")
            {
                return false;
            }
			
			
            saveFileDialog.Title = "Save Public/Private Keys As";
            saveFileDialog.ValidateNames = true;
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.AddExtension = true;
            saveFileDialog.DereferenceLinks = true;
            saveFileDialog.Filter  = "Public/Private Keys Document( *.kez )|*.kez";
            saveFileDialog.ValidateNames = true;
            // Cleared before each dialog, so an empty name afterwards means the user cancelled and
            // this key is not written.
            saveFileDialog.FileName  = "";

            saveFileDialog.ShowDialog();
            if (!saveFileDialog.FileName.Equals(""))
            {
                try
                {
                    using (StreamWriter Myfs = new StreamWriter(saveFileDialog.FileName, false))
                    {
                        Myfs.Write(MyKeyPair.PublicAndPrivate);
                    }
                }
                catch
                {
                    return false;
                }
            }


            saveFileDialog.Title = "Save Public Key As";
            saveFileDialog.ValidateNames = true;
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.AddExtension = true;
            saveFileDialog.DereferenceLinks = true;
            saveFileDialog.Filter  = "Public Key Document( *.pke )|*.pke";
            saveFileDialog.ValidateNames = true;
            saveFileDialog.FileName  = "";

            saveFileDialog.ShowDialog();
            if (!saveFileDialog.FileName.Equals(""))
            {
                try
                {
                    using (StreamWriter Myfs = new StreamWriter(saveFileDialog.FileName, false))
                    {
                        Myfs.Write(MyKeyPair.PublicOnly);
                    }
                }

                catch
                {
                    return false;
                }
            }

            return true;
			
        }

        public static KeyPair GenerateKeyPair(int currentBitStrength)
        {
            KeyPair Pair;
            Pair.PublicOnly = "";
            Pair.PublicAndPrivate = "";

            // The key size is passed straight through; a size the provider doesn't support throws,
            // and this method doesn't catch it.
            RSACryptoServiceProvider RSAkeysPair = new RSACryptoServiceProvider(currentBitStrength);
            Pair.PublicAndPrivate = RSAkeysPair.ToXmlString(true);	
            Pair.PublicOnly = RSAkeysPair.ToXmlString(false);	

            return (Pair);
        }


        public static string Encrypt(string EncryptMe, string aKeyFilename, ref string ErrorMessage)
        {
            try
            {
                //Load the XML containing the key file
                StreamReader Myfs = new StreamReader(aKeyFilename, true);
                string Key = Myfs.ReadToEnd();
                Myfs.Close();


                //Create our Crypto class
                RSACryptoServiceProvider Encrypter = new RSACryptoServiceProvider();
                //Load our key into the Crypto class
                Encrypter.FromXmlString(Key);


                //Build our new string...Encryption is done in 28-character chunks!
                int Times = EncryptMe.Length / 28 + 1;
                char[] Bytes = EncryptMe.ToCharArray();
                byte[][] Arrays = new byte[Times][];
                int j = 0;
                // Example: 60 characters give Times = 3, with chunks of 28, 28 and 4. Exactly 56
                // characters also give 3, and the last chunk is empty; it is still encrypted as a
                // block of its own.
                for (int i = 1; i <= Times; i++)
                {

                    if (i == Times)
                    {
                        //We are getting characters from j up to the end of the total string
                        Arrays[i - 1] = System.Text.Encoding.ASCII.GetBytes(Bytes, j, Bytes.Length - j);
                    }
                    else
                    {

                        // ASCII gives one byte per character, so each chunk is 28 bytes, well
                        // under PKCS#1 v1.5's limit of key bytes minus 11, which is 117 for a
                        // 1024-bit key. Characters outside ASCII come back as '?' after
                        // decryption.
                        Arrays[i - 1] = System.Text.Encoding.ASCII.GetBytes(Bytes, j, 28);
                        j += 28;
                    }
                }


                //Encrypts string
                EncryptMe = "";
                for (int i = 0; i < Arrays.Length; i++)
                {

                    // Base64 blocks are joined with no separator; Decrypt splits them again by
                    // the key's block length.
                    EncryptMe += System.Convert.ToBase64String(Encrypter.Encrypt(Arrays[i], false));
                }
            }
            catch (CryptographicException e)
            {
                ErrorMessage = e.Message;
                return "";
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                return "";
            }
            return EncryptMe;
        }

        /// <summary>
        /// The key file must hold the private part. The text must be the concatenated Base64 blocks
        /// that Encrypt produces with a key of the same size.
        /// </summary>
        public static string Decrypt(string DecryptMe, string aKeyFilename, ref string ErrorMessage)
        {
            try
            {
                StreamReader Myfs = new StreamReader (aKeyFilename, true);
                string Key = Myfs.ReadToEnd();
                Myfs.Close();

                //Create our Crypto class
                RSACryptoServiceProvider Decrypter = new RSACryptoServiceProvider();
                //Load our key into the Crypto class
                Decrypter.FromXmlString(Key);

                string Temp = "";
                Queue Q = new Queue();


                // Every encrypted block is as long as the key, so its Base64 text has a fixed
                // length, whatever padding it ends in; a shorter rest throws and is reported.
                while (DecryptMe.Length != 0)
                {
                    // For a 1024-bit key: 128 bytes, (128 + 2) / 3 = 43, and 43 * 4 = 172 Base64
                    // characters per block.
                    Temp = DecryptMe.Substring(0, (Decrypter.KeySize / 8 + 2) / 3 * 4);
                    Q.Enqueue(Temp);
                    DecryptMe = DecryptMe.Remove(0, Temp.Length);
                }

                Q.TrimToSize();
                DecryptMe = "";
                int DC = Q.Count;
                //Convert to our data back into the original string
                for (int i = 1; i <= DC; i++)
                {
                    Temp = (string)Q.Dequeue();

                    byte[] Arr = Convert.FromBase64String(Temp);
                    // Uses the same PKCS#1 v1.5 padding as Encrypt (false means no OAEP).
                    Arr = Decrypter.Decrypt(Arr, false);

                    // The queue is first-in, first-out, so the chunks are decoded and rejoined in
                    // their original order.
                    DecryptMe += Encoding.ASCII.GetString(Arr);
                }
            }
            catch (Exception ex)
            {
                ErrorMessage  = ex.Message;
                return "";
            }
            return DecryptMe;
        }

        /// <summary>
        /// Needs the private key. This method has no try/catch, so a missing file or a bad key
        /// throws to the caller and ErrorMessage is left untouched.
        /// </summary>
        public static string Sign(string SignMe, string aKeyFilename, ref string ErrorMessage)
        {
            ASCIIEncoding Enc = new ASCIIEncoding();
            byte[] SignMeBytes = Enc.GetBytes(SignMe);
            byte[] SignedData;
            StreamReader Myfs = new StreamReader (aKeyFilename, true);
            string Key = Myfs.ReadToEnd();
            Myfs.Close();

            RSACryptoServiceProvider Signer = new RSACryptoServiceProvider();
            Signer.FromXmlString(Key);

            SignedData = Signer.SignData(SignMeBytes, new SHA1CryptoServiceProvider());
            return (Convert.ToBase64String(SignedData));
        }

        /// <summary>
        /// The public-key file is enough here. Any exception, for example from malformed Base64 or
        /// an unreadable key file, becomes a false result with the reason in ErrorMessage.
        /// </summary>
        public static bool Verify(string VerifyMe, string aKeyFilename, string SignedDataBase64, ref string ErrorMessage)
        {
            try
            {
                ASCIIEncoding Enc = new ASCIIEncoding();
                byte[] VerifyMeBytes = Enc.GetBytes(VerifyMe);
                byte[] SignedData = Convert.FromBase64String(SignedDataBase64);

                StreamReader Myfs = new StreamReader (aKeyFilename, true);
                string Key = Myfs.ReadToEnd();
                Myfs.Close();

                //Create public-key-only Crypto class
                RSACryptoServiceProvider Verifier = new RSACryptoServiceProvider();
                //Load our single key into the Crypto class
                Verifier.FromXmlString(Key);
                // Returns false rather than throwing when the signature doesn't match the text.
                return (Verifier.VerifyData(VerifyMeBytes, new SHA1CryptoServiceProvider(), SignedData));
            }
            catch (Exception ex)
            {
                ErrorMessage = "Verify reports " + 
                    System.Environment.NewLine +
                    ex.Message;

                return false;
            }
        }
    }



}

using System;
using System.IO;
using System.Web;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using Rennoria.Web.UI.WebControls;

namespace Rennoria
{
	/// <summary>
	/// Holds the licence the host application supplies and checks it for the calendar controls; all
	/// state is static, so one licence applies to the whole application domain.
	/// </summary>
	public class Licensing
	{
		/// <summary>
		/// Set by the host before SetLicense is called. SetLicense copies it into the internal
		/// field and clears it here.
		/// </summary>
		public static string		Serial = string.Empty;
		public static string		LicenseKey = string.Empty;
		private static string		Internal_Serial = string.Empty;
		private static string		Internal_LicenseKey = string.Empty;

		/// <summary>
		/// Views allowed for each edition, indexed by the ProductEdition value (Standard 0 to Full
		/// 3). The order must match the enum.
		/// </summary>
		private static string[] EditionControls = new string[] {
													"[Toolbar][NavCalendar][Year][Month][OutlookWeek][WorkWeek][Day]",
													"[Toolbar][NavCalendar][FullYear][Year][MultiMonths][Month][Week][OutlookWeek][WorkWeek][ResourceDay][Day][GridDay][Timeline]",
													"[Toolbar][NavCalendar][FullYear][Year][MultiMonths][Month][Week][OutlookWeek][WorkWeek][Day][GridDay][Timeline][TimelinePro]",
													"[Toolbar][NavCalendar][FullYear][Year][MultiMonths][Month][Week][OutlookWeek][WorkWeek][ResourceDay][Day][GridDay][Timeline][TimelinePro]"
		};

		public Licensing()
		{
		}

		/// <summary>
		/// The numeric value is both the index into EditionControls and the first digit of a
		/// serial, so reordering the members changes both.
		/// </summary>
		public enum ProductEdition: int
		{
			Standard,
			Professional,
			Timeline,
			Full
		}

		/// <summary>
		/// Fields parsed from a serial of the form "number|type|owner".
		/// </summary>
		internal struct SerialStruct
		{
			public string				LicenseType;
			public string				Owner;
			public string				SerialNumber;
			public ProductEdition		ProductEdition;
		}

		// copies the values of Licensing.Serial and Licensing.LicenseKey to internal
		// values stored inside the assembly and clears the public ones
		private static void SetInternalLicense()
		{
			// An empty public value leaves the earlier internal value in place, so a second call
			// with nothing set keeps the first licence.
			if (Licensing.Serial.Length > 0)
			{
				Internal_Serial = Licensing.Serial; 
				Licensing.Serial = string.Empty; 
			}

			if (Licensing.LicenseKey.Length > 0)
			{
				Internal_LicenseKey = Licensing.LicenseKey; 
				Licensing.LicenseKey = string.Empty; 
			}
		}

		/// <summary>
		/// Must run before any control asks for a licence at run time. Otherwise the internal
		/// values stay empty and the provider throws.
		/// </summary>
		public static void SetLicense()
		{
			SetInternalLicense();
		}

		internal static SerialStruct SerialItem
		{
			get
			{
				return GetSerial(Internal_Serial);
			}
		}

		/// <summary>
		/// Splits the serial on '|'. Example: "2ABC|Site|Name" gives edition 2 (Timeline), type
		/// "Site" and owner "Name". With fewer than three parts or a non-digit first character, the
		/// exception is swallowed and the fields not yet set keep their defaults.
		/// </summary>
		private static SerialStruct GetSerial(string serial)
		{
			SerialStruct struc = new SerialStruct();

			try
			{
				#region if we have a valid serial
				string[] items = Licensing.Internal_Serial.Split(new char[] {'|'});

				struc.SerialNumber = items[0];
				struc.ProductEdition = (ProductEdition)int.Parse(items[0].Substring(0, 1));
				struc.LicenseType = items[1];
				struc.Owner = items[2];
				#endregion
			}
			catch
			{
			}
			return struc;
		}

		internal class LicenseEncoding
		{
			#region Methods

			/// <summary>
			/// Decrypts the specified string using defined keys.
			/// </summary>
			/// <param name="licenseKey">The string to decrypt.</param>
			/// <returns></returns>
			internal static string DecryptLicenseKey(string licenseKey)
			{
				// These values must equal the ones used to generate keys, or every issued key
				// decrypts to something else or fails. Only the first half of the result is
				// compared with the serial: 20 decrypted characters yield the first 10.
				string passPhrase = "PASS_PHRASE_PLACEHOLDER";
				string saltValue = "SALT_VALUE_PLACEHOLDER";
				string hashAlgorithm = "SHA1";
				int passwordIterations = 2;
				string initVector = "INIT_VECTOR_0000";
				int keySize = 256;

				// do the decryption
				string decryptedText = Decrypt(
					licenseKey,
					passPhrase,
					saltValue,
					hashAlgorithm,
					passwordIterations,
					initVector,
					keySize );

				// only the first half of the decrypted text is returned
				return decryptedText.Substring( 0, decryptedText.Length / 2 );
			}
			
			/// <summary>
			/// Decrypts specified ciphertext using Rijndael symmetric key algorithm.
			/// </summary>
			/// <param name="cipherText">Base64-formatted ciphertext value.</param>
			/// <param name="passPhrase">Passphrase from which a pseudo-random password will be derived. The
			/// derived password will be used to generate the encryption key.
			/// Passphrase can be any string. In this example we assume that this passphrase
			/// is an ASCII string.</param>
			/// <param name="saltValue">Salt value used along with passphrase to generate password. Salt can
			/// be any string. In this example we assume that salt is an ASCII string.</param>
			/// <param name="hashAlgorithm">Hash algorithm used to generate password. Allowed values are: "MD5" and
			/// "SHA1". SHA1 hashes are a bit slower, but more secure than MD5 hashes.</param>
			/// <param name="passwordIterations">Number of iterations used to generate password. One or two iterations
			/// should be enough.</param>
			/// <param name="initVector">Initialization vector (or IV). This value is required to encrypt the
			/// fist block of plaintext data. For RijndaelManaged class IV must be 
			/// exactly 16 ASCII characters long.</param>
			/// <param name="keySize">Size of encryption key in bits. Allowed values are: 128, 192, and 256. 
			/// Longer keys are more secure than shorter keys.</param>
			/// <returns>Decrypted string value.</returns>
			public static string Decrypt(
				string cipherText,
				string passPhrase,
				string saltValue,
				string hashAlgorithm,
				int passwordIterations,
				string initVector,
				int keySize )
			{
				// Convert strings defining encryption key characteristics into byte
				// arrays. Let us assume that strings only contain ASCII codes.
				// If strings include Unicode characters, use Unicode, UTF7, or UTF8
				// encoding.
				byte[] initVectorBytes = Encoding.ASCII.GetBytes( initVector );
				// A key that is not Base64 throws FormatException at the next conversion. A key
				// made with other values usually throws CryptographicException on padding. Neither
				// is caught here, so both reach the caller of GetLicense.
				byte[] saltValueBytes = Encoding.ASCII.GetBytes( saltValue );
   
				// Convert our ciphertext into a byte array.
				byte[] cipherTextBytes = Convert.FromBase64String( cipherText );

				// First, we must create a password, from which the key will be
				// derived. This password will be generated from the specified
				// passphrase and salt value. The password will be created using
				// the specified hash algorithm. Password creation can be done in
				// several iterations.
				PasswordDeriveBytes password = new PasswordDeriveBytes(
					passPhrase,
					saltValueBytes,
					hashAlgorithm,
					passwordIterations );

				// Use the password to generate pseudo-random bytes for the encryption
				// key. Specify the size of the key in bytes (instead of bits).
				byte[] keyBytes = password.GetBytes( keySize / 8 );

				// Create uninitialized Rijndael encryption object.
				RijndaelManaged symmetricKey = new RijndaelManaged();

				// It is reasonable to set encryption mode to Cipher Block Chaining
				// (CBC). Use default options for other symmetric key parameters.
				symmetricKey.Mode = CipherMode.CBC;

				// Generate decryptor from the existing key bytes and initialization 
				// vector. Key size will be defined based on the number of the key 
				// bytes.
				ICryptoTransform Decryptor = symmetricKey.CreateDecryptor(
					keyBytes,
					initVectorBytes );

				// Define memory stream which will be used to hold encrypted data.
				MemoryStream memoryStream = new MemoryStream( cipherTextBytes );

				// Define cryptographic stream (Read mode for decryption).
				CryptoStream cryptoStream = new CryptoStream( memoryStream,
					Decryptor,
					CryptoStreamMode.Read );

				// Since at this point we don't know what the size of decrypted data
				// will be, allocate the buffer long enough to hold ciphertext;
				// plaintext is never longer than ciphertext.
				byte[] plainTextBytes = new byte[cipherTextBytes.Length];

				// Start decrypting.
				int decryptedByteCount = cryptoStream.Read( plainTextBytes,
					0, 
					plainTextBytes.Length );

				// Close both streams.
				memoryStream.Close();
				cryptoStream.Close();

				// Convert decrypted data into a string. 
				// Let us assume that the original plaintext string was UTF8-encoded.
				string plainText = Encoding.UTF8.GetString( plainTextBytes, 0, decryptedByteCount );

				// Return decrypted string.   
				return plainText;
			}
			
			#endregion
		}

		#region EventCalendarLicenseProvider class
		public class EventCalendarLicenseProvider: LicenseProvider
		{
			#region Methods

			public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
			{
				if (context != null)
				{
					// The designer always gets the Full edition with no serial, so every view can
					// be placed at design time.
					if (context.UsageMode == LicenseUsageMode.Designtime)
						return new EventCalendarLicense(this, string.Empty, string.Empty, ProductEdition.Full);

					// A missing serial or key throws whatever allowExceptions says.
					if (Rennoria.Licensing.Internal_Serial.Length == 0 || Rennoria.Licensing.Internal_LicenseKey.Length == 0)
						throw new Exception(AssemblyResourceManager.GetString("EX_InvalidLicense"));
					
					string temp_serial = LicenseEncoding.DecryptLicenseKey(Rennoria.Licensing.Internal_LicenseKey);
					// The comparison is exact and case-sensitive. A mismatch returns null, which
					// LicenseManager.Validate turns into a LicenseException.
					if (temp_serial.Length > 0 && temp_serial == Rennoria.Licensing.Internal_Serial)
					{
						// get the serial data
						SerialStruct serial_item = GetSerial(Licensing.Internal_Serial);

						return new EventCalendarLicense(this, serial_item.SerialNumber, Rennoria.Licensing.LicenseKey, serial_item.ProductEdition);
					}

					return null;
				}
				else
					return null;

			}
	
			#endregion
		}
		#endregion

		#region EventCalendarLicense class
		internal class EventCalendarLicense: License
		{
			#region Fields
			
			private EventCalendarLicenseProvider		owner;
			private string								serial;
			private string								licenseKey;
			private ProductEdition						productEdition;
			#endregion
			
			#region Constructor

			public EventCalendarLicense(EventCalendarLicenseProvider owner, string serial, string licenseKey, ProductEdition productEdition)
			{
				this.owner = owner;
				this.serial = serial;
				this.licenseKey = licenseKey;
				this.productEdition = productEdition;
			}

			#endregion

			#region properties
			public string Serial
			{
				get
				{
					return serial;
				}
			}

			public override string LicenseKey
			{
				get
				{
					return licenseKey;
				}	
			}
			
			public string AuthorizedControls
			{
				get
				{
					// GetHashCode on an int-based enum returns its numeric value, so Timeline
					// picks the third string. A value outside 0 to 3 would throw
					// IndexOutOfRangeException.
					return EditionControls[productEdition.GetHashCode()];
				}
			}

			#endregion
			
			#region Methods

			public override void Dispose()
			{
			}
			#endregion
		}
		#endregion
	}
}

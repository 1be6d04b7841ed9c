using System.Security.Cryptography;

namespace LanreLio.QuaraFen.Common
{
	/// <summary>
	/// A HashAlgorithm giving the MD5 digest; the framework's MD5 does the work.
	/// </summary>
	public class MD5 : HashAlgorithm
	{
		readonly System.Security.Cryptography.MD5 _md5 = System.Security.Cryptography.MD5.Create();

		public MD5()
		{
			HashSizeValue = 128;
		}

		public override void Initialize()
		{
			_md5.Initialize();
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			_md5.TransformBlock(array, ibStart, cbSize, null, 0);
		}

		protected override byte[] HashFinal()
		{
			_md5.TransformFinalBlock(new byte[0], 0, 0);
			return _md5.Hash;
		}
	}
}

/*
 * Declares a subclass of the MD5 type that adds no members.
 */
namespace LanreLio.QuaraFen.Common
{
	public class MD5CryptoServiceProvider : MD5
	{
	}
}

/*
 * Holds a fixed byte table, an order table and a key, and rebuilds a byte array from them on
 * request. The Base64 text becomes bytes once, when the static fields are set up. Data then passes
 * all three fields to a helper and returns what the helper produces.
 */
using System;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Security
{
	public class AppleTangle
	{
		public AppleTangle()
		{
		}

		public static byte[] Data()
		{
			// Null is returned only when IsPopulated is false; as declared it is true, so the
			// helper always runs.
			if (!AppleTangle.IsPopulated)
			{
				return null;
			}
			return Obfuscator.DeObfuscate(AppleTangle.data, AppleTangle.order, AppleTangle.key);
		}

		/// <summary>
		/// Decoded from Base64 once at type setup; a malformed string would make that static setup
		/// throw.
		/// </summary>
		private static byte[] data = Convert.FromBase64String("TN5+sGgKa1mLvY32+k2aHV+ViH5Vc1dFQBZHQFBOAjMzLyZjESwsNxEmLyoiLSAmYywtYzcrKjBjICYx/bcw2K2RJ0yIOgx3m+F9uju8KIszLyZjACYxNyolKiAiNyosLWMCNmMiLSdjICYxNyolKiAiNyosLWMzdnFyd3NwdRlUTnB2c3FzenFyd3M0NG0iMzMvJm0gLC5sIjMzLyYgImxzwoBFS2hFQkZGREFBc8L1WcLwJMxL92O0iO9vYywz9XxCc8/0AIw8AuvbupKJJd9nKFKT4PinWGmAXOjgMtEEEBaC7GwC8Lu4oDOOpeAPwUJDRUppxQvFtCAnRkJzwrFzaUUa5EZKP1QDFVJdN5D0yGB4BOCWLDcqJSogIjcmYyE6YyItOmMzIjE3OmMiMDA2LiYwYyIgICYzNyItICZErz56wMgQY5B7h/L82QxJKLxov2MAAnPBQmFzTkVKacULxbROQkJCw1dokyoE1zVKvbcozm0D5bQEDjxjLCVjNysmYzcrJi1jIjMzLyogImehqJL0M5xMBqJkibIuO66k9lRUIS8mYzA3Ii0nIjEnYzcmMS4wYyLrnz1hdolmlppMlSiX4WdgUrTi70sdc8FCUkVAFl5jR8FCS3PBQkdzacULxbROQkJGRkNzIXJIc0pFQBYvJmMKLSBtcmVzZ0VAFkdIUF4CM29jICYxNyolKiAiNyZjMywvKiA6cHUZcyFySHNKRUAWR0VQQRYQclDW3TlP5wTIGJdVdHCIh0wOjVcqkvJzG68ZR3HPK/DMXp0mMLwkHSb/My8mYxEsLDdjAAJzXVROc3Vzd3FHRVBBFhByUHNSRUAWR0lQSQIzM0VAFl5NR1VHV2iTKgTXNUq9tyjORXNMRUAWXlBCQrxHRnNAQkK8c16adTyCxBaa5Nr6cQG4m5Yy3T3iEXXaD2479K7P2J+wNNixNZE0cwyC9Fj+0AFnUWmETF71Dt8dIIsIw1RtA+W0BA48Sx1zXEVAFl5gR1tzVYpaMbYeTZY8HNixZkD5FswOHk6yyFrKnboIL7ZE6GFzQatbfbsTSpAxIiA3KiAmYzA3IjcmLiYtNzBtcwqbNdxwVybiNNeKbkFAQkNC4MFCJ3ZgVghWGl7w17S1392ME/mCGxNGQ0DBQkxDc8FCSUHBQkJDp9LqSi0nYyAsLScqNyosLTBjLCVjNjAmgyBwNLR5RG8VqJlMYk2Z+TBaDPZORUppxQvFtE5CQkZGQ0DBQkJDH35lJGPJcCm0TsGMnajgbLoQKRgnBj1cDygT1QLKhzchSFPAAsRwycIqJSogIjcqLC1jAjY3KywxKjc6cnPBR/hzwUDg40BBQkFBQkFzTkVKXNKYXQQTqEauHTrHbqh14RQPFq9cxsDGWNp+BHSx6tgDzW+X8tNRm3NSRUAWR0lQSQIzMy8mYwotIG1yS2hFQkZGREFCVV0rNzczMHlsbDTMMMIjhVgYSmzR8bsHC7Mje91WtvZ57rdMTUPRSPJiVW03ln9OmCFVNyssMSo3OnJVc1dFQBZHQFBOAjM5c8FCNXNNRUAWXkxCQrxHR0BBQmVzZ0VAFkdIUF4CMzMvJmMAJjE3E+nJlpmnv5NKRHTzNjZi");

		/// <summary>
		/// Used only as the second argument to the helper, alongside data and key.
		/// </summary>
		private static int[] order = new int[]
		{
			22,
			12,
			38,
			50,
			4,
			45,
			7,
			36,
			37,
			21,
			17,
			24,
			34,
			52,
			39,
			40,
			51,
			52,
			32,
			41,
			53,
			42,
			54,
			33,
			34,
			50,
			44,
			37,
			32,
			44,
			36,
			38,
			36,
			44,
			58,
			48,
			59,
			38,
			41,
			51,
			46,
			41,
			53,
			51,
			51,
			57,
			47,
			56,
			50,
			58,
			54,
			56,
			58,
			53,
			54,
			55,
			56,
			57,
			59,
			59,
			60
		};

		/// <summary>
		/// Plain int handed to the helper as its third argument.
		/// </summary>
		private static int key = 67;

		/// <summary>
		/// Static readonly, so it is fixed when the type is set up and the check in Data always
		/// sees true.
		/// </summary>
		public static readonly bool IsPopulated = true;
	}
}

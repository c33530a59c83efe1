using System.Security.Cryptography;
using System.Text;

namespace QuizMaker
{
	/// <summary>
	/// Helpers for the server requests: data holds the posted fields as name, value, name, value...
	/// </summary>
	public static class Util
	{
		/// <summary>
		/// The names of the posted fields, in the order they are sent (the "Order" header).
		/// </summary>
		public static string generateOrderString(string[] data)
		{
			StringBuilder order = new StringBuilder();
			for (int i = 0; i < data.Length - 1; i += 2)
			{
				if (order.Length > 0)
				{
					order.Append(",");
				}
				order.Append(data[i]);
			}
			return order.ToString();
		}

		/// <summary>
		/// The request's "hash" field: SHA-256 of the posted values in that order followed by the "Date" header.
		/// </summary>
		public static string generateHash(string[] data, string date)
		{
			StringBuilder values = new StringBuilder();
			for (int i = 0; i < data.Length - 1; i += 2)
			{
				values.Append(data[i + 1]);
			}
			values.Append(date);
			return Sha256(values.ToString());
		}

		/// <summary>
		/// SHA-256 of the UTF-8 text, as lowercase hex.
		/// </summary>
		public static string Sha256(string text)
		{
			using (SHA256 sha = SHA256.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
				StringBuilder hex = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash)
				{
					hex.Append(b.ToString("x2"));
				}
				return hex.ToString();
			}
		}
	}
}

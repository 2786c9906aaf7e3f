/*
 * Decodes a four-byte product-type reply. Bytes 0 and 1, read big-endian, give ProductType; bytes
 * 2 and 3 give the revision text; and the display string is built once in the constructor. Any
 * other length throws ArgumentException.
 */
namespace Keystone.Protocol.Apl
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	public class GetProductTypeResult : IEquatable<GetProductTypeResult>
	{
		private readonly string toString;
		private readonly bool KmpIsDefaultBigEndian = true;
		public GetProductTypeResult(IEnumerable<byte> rawResponse)
		{
			if (rawResponse.Count() != 4)
			{
				throw new ArgumentException("This constructor expects a list of bytes with exactly 4 bytes. I Got: " + rawResponse.Count().ToString());
			}
			RawResponse = rawResponse.ToList();
			this.ProductType = GetProductType();
			Revision = GetRevision();
			toString = GenerateToString();
		
		}
		public ProductType ProductType { get; }
		public List<byte> RawResponse { get; }
		public string Revision { get; }
		public override bool Equals(object obj)
		{
			var result = obj as GetProductTypeResult;
			if (result == null)
			{
				return false;
			}
			return this.Equals(result);
		}

		/// <summary>
		/// Hash codes are the four raw bytes read as a big-endian number, so two results compare
		/// equal exactly when their bytes match.
		/// </summary>
		public bool Equals(GetProductTypeResult other)
		{
			return this.GetHashCode() == other.GetHashCode();
		}

		public override int GetHashCode()
		{
			return (int) this.RawResponse.ToUInt(0, KmpIsDefaultBigEndian); 
		}

		public override string ToString() => toString;

		private string GenerateToString()
		{
			var productName = Enum.IsDefined(typeof(ProductType), this.ProductType) ? this.ProductType.ToString() : "Type: " + this.ProductType.ToString("X");
			var revision = string.IsNullOrWhiteSpace(Revision) ?  "" : " Rev: " + Revision;
			return productName + revision;
	
		}
		private ProductType GetProductType()
		{
			var result = (ProductType) RawResponse.ToUShort(0, KmpIsDefaultBigEndian);
			return result;
		}
		/// <summary>
		/// Byte 2 becomes letters and byte 3 is appended as a decimal number; a zero byte 2 gives
		/// an empty revision. Byte 2 = 3 with byte 3 = 5 gives "C5", while byte 2 = 28 gives "AB"
		/// followed by byte 3.
		/// </summary>
		private String GetRevision()
		{
			var b = RawResponse[2];
			var result = "";
			if (b == 0)
			{
				return result;
			}
			b -= 1;
			var c1 = b / 26 + 65;
			if (c1 > 65)
			{
				c1 -= 1;
				result += ((Char) c1).ToString();
			}
			var c2 = b % 26 + 65;
			result += ((Char) c2).ToString();
			result += RawResponse[3].ToString();
			return result;
		}
	}
}

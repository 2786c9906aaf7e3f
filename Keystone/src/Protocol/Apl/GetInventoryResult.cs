namespace Keystone.Protocol.Apl
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class GetInventoryResult
	{
		/// <summary>
		/// This is the result of a call to GetInventory - which is a call to GetProductType at each address.
		/// </summary>
		/// <param name="rawResponse">The response from a call to GetInventory</param>
		/// <returns>A list of GetInventoryResults from all known addresses</returns>
		public static GetInventoryResult[] FromRawResponse(IEnumerable<byte> rawResponse)
		{
			 return FromRawResponseCore(rawResponse).ToArray();
		}
		private static IEnumerable<GetInventoryResult> FromRawResponseCore(IEnumerable<byte> rawResponse)
		{
			// Byte 0 of the response is skipped, so records start at offset 1 and each is 6 bytes:
			// a 2-byte address plus the 4-byte product type reply. A trailing partial record
			// reaches GetProductTypeResult with fewer than 4 bytes and throws.
			for (var i = 1; i < rawResponse.Count(); i += 6)
			{
				var bytesThisResult = rawResponse.Skip(i).Take(6);
				yield return new GetInventoryResult(bytesThisResult);
			}
		}

		internal GetInventoryResult(IEnumerable<byte> bytes)
		{
			var l = bytes.ToList();
			// The first two bytes of the record are the address, read big-endian.
			Address = l.ToUShort(0, KmpIsDefaultBigEndian);
			ProductTypeResponse = new GetProductTypeResult(l.Skip(2));
		}
		public ushort Address { get; }
		public GetProductTypeResult ProductTypeResponse { get; }
		public override string ToString() => $"{this.ProductTypeResponse} Address: {this.Address.ToString("X4")}";
		private const bool KmpIsDefaultBigEndian = true;
	}
}

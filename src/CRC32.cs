/// <summary>
/// CRC-32 (IEEE 802.3、多項式 0xEDB88320)。セーブデータのチェックサム。
/// </summary>
public static class CRC32 {
	private static readonly uint[] table = createTable();

	/// <summary>
	/// Builds the 256-entry table. Entry n is n put through eight shift-and-xor steps with the
	/// reflected polynomial, so Compute can handle a whole byte in each step.
	/// </summary>
	private static uint[] createTable() {
		uint[] t = new uint[256];
		for (uint n = 0; n < 256; n++) {
			uint c = n;
			for (int k = 0; k < 8; k++) {
				c = ((c & 1) != 0) ? (0xEDB88320 ^ (c >> 1)) : (c >> 1);
			}
			t[n] = c;
		}
		return t;
	}

	public static uint Compute(byte[] data) {
		return Compute(data, 0, data.Length);
	}

	public static uint Compute(byte[] data, int offset, int count) {
		// Starting at all ones and inverting at the end gives the standard CRC-32 result; an empty
		// range returns 0.
		uint crc = 0xFFFFFFFF;
		for (int i = offset; i < offset + count; i++) {
			crc = table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
		}
		return crc ^ 0xFFFFFFFF;
	}
}

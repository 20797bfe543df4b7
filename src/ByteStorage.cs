/*
 * Packs values into a byte buffer that grows by doubling, and saves or loads that buffer as a
 * length, a CRC32 of the plain bytes and an XOR-scrambled payload. Store overloads append at pos
 * and Load methods read from pos. Values must therefore be loaded in the same order and with the
 * same types they were stored. Array lengths are not written by the array Store overloads, so
 * callers pass the count back when loading. Read replaces the buffer and resets pos to 0, ready
 * for loading.
 */
using System;
using System.IO;
using UnityEngine;

public class ByteStorage {
	private byte[] buffer;
	private int pos = 0;
	/// <summary>
	/// Kept equal to the buffer length after construction, doubling and Read; the growth checks
	/// compare against it rather than buffer.Length.
	/// </summary>
	private int size = 1024 * 64; //65536

	public ByteStorage(){
		buffer = new byte[size];
	}

	/// <summary>
	/// XOR with a key that starts at 0 and rises by 7 per byte, wrapping as a byte, so byte 2 is
	/// XORed with 14. Applying it twice restores the data, which is why Decrypt just calls it; it
	/// covers the whole buffer, not only the first pos bytes.
	/// </summary>
	public void Encrypt() {
		byte key = 0;
		for (int i = 0; i < buffer.Length; i++) {
			buffer[i] = (byte)(buffer[i] ^ key);
			key += 7;
		}
	}

	public void Decrypt() {
		Encrypt ();
	}
	
	public void Write(Stream output){
		// Layout is a 4-byte payload length, a 4-byte CRC and then the payload, with BitConverter
		// using the machine's byte order.
		byte[] payloadSize = BitConverter.GetBytes (pos);
		output.Write (payloadSize, 0, payloadSize.Length);
		
		// The CRC is taken before scrambling, so Read can check it after unscrambling.
		uint crc = CRC32.Compute (buffer, 0, pos);
		byte[] _crc = BitConverter.GetBytes (crc);
		output.Write(_crc, 0, _crc.Length);
		
		Encrypt ();
		output.Write (buffer, 0, pos);
	}

	public void Read(Stream input){

		byte[] payloadSize = new byte[4];
		int n = input.Read (payloadSize, 0, 4);
		if (n != 4) {
			throw new Exception ("invalid file format: read size:" + n);
		}
		
		int size = BitConverter.ToInt32 (payloadSize, 0);
		if (size < 0) {
			throw new Exception ("invalid file format: payload size:" + size);
		}
		// Position is just past the length field, so the 4 CRC bytes plus the payload must still
		// fit in the rest of the stream.
		if (input.CanSeek && size > input.Length - input.Position - 4) {
			throw new Exception ("invalid file format: payload size:" + size);
		}
		buffer = new byte[size];
		
		byte[] _crc = new byte[4];
		n = input.Read (_crc, 0, 4);
		if (n != 4) {
			throw new Exception ("invalid CRC position: read size:" + n);
		}
		uint crc = BitConverter.ToUInt32 (_crc, 0);
		int total = 0;
		// Stream.Read may return fewer bytes than asked, so this loops until the payload is full;
		// a return of 0 means the stream ended early.
		while (total < size) {
			n = input.Read (buffer, total, size - total);
			if (n <= 0) {
				throw new Exception ("invalid file format: read size:" + total);
			}
			total += n;
		}
		Decrypt ();

		uint crcTest = CRC32.Compute (buffer);

		if (crc != crcTest) {
			throw new Exception(string.Format("invalid CRC {0} vs {1}", crc, crcTest));
		}

		// Reset so Load calls start at the first stored value.
		pos = 0;
		this.size = size;
	}

	public void Store(bool i){
		byte[] bytes = BitConverter.GetBytes (i);
		
		//check storage
		if (size < bytes.Length + pos) {
			doubler();
		}
		
		Array.Copy (bytes, 0, buffer, pos, bytes.Length);
		pos += bytes.Length;
	}

	public bool LoadBool() {
		bool b = BitConverter.ToBoolean (buffer, pos);
		pos += 1;
		return b;
	}

	public void Store(bool[] bs) {
		foreach (bool i in bs) {
			Store(i);
		}
	}

	public bool[] LoadBoolArray (int size)
	{
		checkCount (size, 1);
		bool[] ls = new bool[size];
		
		for (int i = 0; i < size; i++) {
			ls[i] = LoadBool();
		}
		return ls;
	}
	
	public void Store(long i){
		byte[] bytes = BitConverter.GetBytes (i);

		//check storage
		if (size < bytes.Length + pos) {
			doubler();
		}
		
		Array.Copy (bytes, 0, buffer, pos, bytes.Length);
		pos += bytes.Length;
	}
	
	public long LoadLong() {
		long l = BitConverter.ToInt64 (buffer, pos);
		pos += 8;
		return l;
	}
	
	public void Store(long[] ls) {
		Store (ls, ls.Length);
	}

	public void Store(long[] ls, int size) {
		for (int i = 0; i < size; i++) {
			Store (ls[i]);
		}
	}
	
	public long[] LoadLongArray(int size) {
		checkCount (size, 8);
		long[] ls = new long[size];

		for (int i = 0; i < size; i++) {
			ls[i] = LoadLong();
		}
		return ls;
	}

#region Int
	public void Store(int i){
		
		byte[] bytes = BitConverter.GetBytes (i);
		
		//check storage
		if (size < bytes.Length + pos) {
			doubler();
		}

		Array.Copy (bytes, 0, buffer, pos, bytes.Length);
		pos += bytes.Length;
	}

	public int LoadInt() {
		int i = BitConverter.ToInt32 (buffer, pos);
		pos += 4;
		return i;
	}

	public void Store(int[] ints) {
		Store (ints, ints.Length);
	}
	
	public void Store(int[] ints, int size) {
		for (int i = 0; i < size; i++) {
			Store (ints[i]);
		}
	}
	
	public int[] LoadIntArray (int size)
	{
		checkCount (size, 4);
		int[] ints = new int[size];

		for (int i = 0; i < size; i++) {
			ints [i] = LoadInt();
		}
		return ints;
	}
#endregion

#region [][]int

	/// <summary>
	/// Each inner array is written as its length followed by its ints, the layout
	/// LoadIntArrayOfArray reads back; the outer count itself is not written.
	/// </summary>
	public void Store(int[][] intss, int size) {
		
		for (int i = 0; i < size; i++) {
			Store(intss[i].Length);
			Store(intss[i], intss[i].Length);
		}
	}

	public int[][] LoadIntArrayOfArray (int size)
	{
		// Uses 4 bytes per element because each inner array takes at least its 4-byte length
		// prefix.
		checkCount (size, 4);
		int[][] ints = new int[size][];
		
		for (int i = 0; i < size; i++) {
			int l = LoadInt();
			ints [i] = LoadIntArray(l);
		}
		return ints;
	}

#endregion

#region float
	
	public void Store(float f){
		
		byte[] bytes = BitConverter.GetBytes (f);
		
		//check storage
		if (size < bytes.Length + pos) {
			doubler();
		}
		
		Array.Copy (bytes, 0, buffer, pos, bytes.Length);
		
		pos += bytes.Length;
	}
	
	public float LoadFloat() {
		
		float f = BitConverter.ToSingle (buffer, pos);
		pos += 4;
		
		return f;
	}
#endregion

#region Vector2
	public void Store(Vector2 vec){
		Store (vec.x);
		Store (vec.y);
	}
	
	public Vector2 LoadVector2(){
		// The initializer runs in order, so x is read before y, matching Store.
		return new Vector2 () {
			x = LoadFloat(),
			y = LoadFloat()
		};
	}
#endregion

	public void Store(byte[] bytes){
		
		// This loops because one doubling may not fit a large block: at pos 60000 in a 65536
		// buffer, 200000 bytes need growth to 131072 and then to 262144.
		while (size < bytes.Length + pos) {
			doubler();
		}
		
		Array.Copy (bytes, 0, buffer, pos, bytes.Length);
		
		pos += bytes.Length;
	}

	public byte[] ReadWholeBuffer(){
		// Copies all size bytes, including the unwritten space past pos.
		byte[] bytes = new byte[size];
		
		Array.Copy (buffer, 0, bytes, 0, size);
		return bytes;
	}

	private void checkCount(int count, int elementSize){
		// Rejects counts that cannot fit in the bytes left; with 100 bytes left and elementSize 8,
		// at most 12 elements pass.
		if (count < 0 || count > (buffer.Length - pos) / elementSize) {
			throw new Exception ("invalid array size:" + count);
		}
	}

	private void doubler(){
		byte[] temp = new byte[buffer.Length*2];
		Array.Copy (buffer, temp, size);
		buffer = temp;
		size = buffer.Length;
	}
}

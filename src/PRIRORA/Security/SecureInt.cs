namespace PRIRORA.Security
{
	/// <summary>
	/// An int kept masked in memory, so a memory editor searching for the plain value does not find
	/// it. The mask lives inside the struct, which keeps it blittable: DataManager saves a raw memory
	/// image of a struct holding these, and a later run reads it back with the same masks. The
	/// default value has a zero mask and decodes to 0.
	/// </summary>
	public struct SecureInt
	{
		private static readonly System.Random s_keys = new System.Random();

		private int m_key;
		private int m_masked;

		public SecureInt(int value)
		{
			m_key = s_keys.Next(1, int.MaxValue);
			m_masked = value ^ m_key;
		}

		public int Value { get { return m_masked ^ m_key; } }

		public static implicit operator int(SecureInt secure) { return secure.Value; }
		public static implicit operator SecureInt(int value) { return new SecureInt(value); }
	}
}

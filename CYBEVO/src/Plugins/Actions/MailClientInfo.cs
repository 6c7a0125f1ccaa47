namespace CYBEVO.Plugins.Actions
{
	/// <summary>
	/// A mail client, named in the result.
	/// </summary>
	internal sealed class MailClientInfo
	{
		/// <summary>
		/// Filled in at creation and not changed afterwards, like every property here.
		/// </summary>
		public string Name { get; init; } = "";

		public string? Dll { get; init; }

		public int Bits { get; init; }

		/// <summary>Why the mail client could not be read, when it could not.</summary>
		public string? Problem { get; init; }

		/// <summary>
		/// Several clients may be listed; this marks one of them.
		/// </summary>
		public bool IsDefault { get; init; }
	}
}

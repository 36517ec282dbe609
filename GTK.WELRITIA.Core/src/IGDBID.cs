namespace GTK.WELRITIA.Core {
	public delegate void ContentsChangedEventHandler(object NewValue);

	public interface IGDBID {
		/// <summary>
		/// The GDB_ID value that SortableRow reads when logging.
		/// </summary>
		string id { get; }
		/// <summary>
		/// Generates new random GDB_ID
		/// </summary>
		string GenerateNewID();
	}

}

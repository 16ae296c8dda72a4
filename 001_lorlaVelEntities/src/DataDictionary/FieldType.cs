namespace lorlaVel.Entities.DataDictionary{
	/// <summary>
	/// The kind of a data dictionary field. No member is named by the code yet.
	/// </summary>
	public enum FieldType{ }

	/// <summary>
	/// The service a data dictionary describes. No member is named by the code yet.
	/// </summary>
	public enum ServiceType{ }
}

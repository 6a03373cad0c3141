namespace LorriTra
{
	/// <summary>
	/// Encapsulates the serializer and provide static accessors to its methods. 
	/// </summary>
	public class SerializationService
	{
		/// <summary>
		/// It is shared by all serialization helpers, so replacing it changes them all at once.
		/// </summary>
		public static IJSONSerializer JSONSerializer = new JSONNetSerializer();
	}
}

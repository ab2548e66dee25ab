/*
 * Serializable exception type with a default constructor and the protected constructor that
 * rebuilds it from serialized data.
 */
using System;
using System.Runtime.Serialization;


namespace CrtSupport {
	[Serializable]
	internal class OpenMPWithMultipleAppdomainsException : System.Exception {
		#region Base implementation

		public OpenMPWithMultipleAppdomainsException() {
		}

		/// <summary>
		/// Lets the serializer recreate the exception from SerializationInfo.
		/// </summary>
		protected
		OpenMPWithMultipleAppdomainsException(
			SerializationInfo    info,
			StreamingContext     context
		)
		: base(info, context) {
		}

		#endregion
	}
}

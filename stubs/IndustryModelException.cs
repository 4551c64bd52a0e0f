// Stand-in for the survey host's API: the exception base of the host's modules.
namespace Autodesk.Map.IM.Exception {
   /// <summary>
   /// Base of the host's exceptions. The constructors with parameters put them into the message
   /// with string.Format.
   /// </summary>
   public class IndustryModelException : System.Exception {
      public IndustryModelException() { }

      public IndustryModelException(string message) : base(message) { }

      public IndustryModelException(string message, params string[] parameters)
         : base(string.Format(message, parameters)) { }

      public IndustryModelException(string message, System.Exception innerException)
         : base(message, innerException) { }

      public IndustryModelException(string message, System.Exception innerException, params string[] parameters)
         : base(string.Format(message, parameters), innerException) { }
   }
}

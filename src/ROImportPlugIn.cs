using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO {
   using Data;

   /// <summary>
   /// File format plugin importing survey data in the RO format.
   /// </summary>
   public class ROImportPlugIn : FileFormatPlugIn {
      /// <summary>
      /// Counts every message inserted through InsertMessage. Direct AddErrorMessage calls bypass
      /// it and are not counted.
      /// </summary>
      long messageNum = 0;
      /// <summary>
      /// With a threshold of 5, the sixth counted message throws MessageException and ends the
      /// import.
      /// </summary>
      long messageThreshold = 5;

      /// <summary>
      /// Constructor of RO-Import plugin.
      /// </summary>
      /// <param name="connection">TBConnection connection handle</param>
      public ROImportPlugIn(TBConnection connection) : base(connection) { }

      /// <summary>
      /// The name of the format.
      /// </summary>
      override public string FormatName { get { return Resources.FormatNameRo; } }

      /// <summary>
      /// The author of the format.
      /// </summary>
      override public string Author { get { return Resources.AuthorRo; } }

      /// <summary>
      /// Start the import.
      /// </summary>
      /// <returns>null: Successful - String: Failed </returns>
      override public string StartImport() {
         // Only ROImportException and SurveyImportException are turned into error messages here.
         // Any other exception, including MessageException unless it derives from one of these,
         // propagates unchanged.
         try {
            ROFile file = new ROFile(this);
            file.Import();
         } catch (ROImportException exception) {
            AddErrorDataException(exception);
            ThrowImportException();
         } catch (SurveyImportException exception) {
            AddErrorDataException(exception);
            ThrowImportException();
         }
         // Reached only when no handled exception occurred, or if ThrowImportException returns
         // instead of throwing.
         return null;
      }

      /// <summary>
      /// A null parameter array selects the overload that inserts the message without
      /// string.Format.
      /// </summary>
      void MessageEventHandler(string message, params string[] parameters) {
         if (parameters != null) {
            InsertMessage(message, parameters);
         } else
            InsertMessage(message);
      }

      #region InsertMessage
      /// <summary>
      /// Overrides the default message insert method so as to return the proper error codes.
      /// </summary>
      /// <param name="message">Message</param>
      internal void InsertMessage(string message) {
         // The message is recorded before the limit is checked, so the message that crosses the
         // threshold still appears.
         base.AddErrorMessage(message);
         messageNum++;
         if (messageNum > messageThreshold) {
            throw new MessageException(messageThreshold);
         }
      }

      internal void InsertMessage(string message, params string[] parameters) {
         // The message is a composite format string. Fewer parameters than its placeholders make
         // string.Format throw FormatException.
         string msg = string.Format(message, parameters);
         base.AddErrorMessage(msg);
         messageNum++;
         if (messageNum > messageThreshold) {
            throw new MessageException(messageThreshold);
         }
      }
      #endregion

      /// <summary>
      /// Joins the whole InnerException chain, outermost first, with newlines so the root cause is
      /// kept in the message.
      /// </summary>
      void AddErrorDataException(System.Exception dataException) {
         List<string> exceptionMessages = new List<string>();

         System.Exception loopException = dataException;
         while (loopException != null) {
            exceptionMessages.Add(loopException.Message);
            loopException = loopException.InnerException;
         }
         AddErrorMessage(string.Join("\n", exceptionMessages.ToArray()));
      }
   }
}

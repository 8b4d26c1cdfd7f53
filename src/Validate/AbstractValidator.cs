using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Validate
{

    /// <summary>
    /// Collects error messages during Validate so they can be reported together.
    /// </summary>
    public abstract class AbstractValidator
    {
        protected SpcfList<object> mErrorList;

        public AbstractValidator()
        {
            mErrorList = SpcfFactory.Instance.CreateArrayList<object>();
        }

        public abstract bool Validate();

        ///<summary>
        /// Add an error to the errorsList
        ///</summary>
        protected virtual void AddValidationErrorMessage(string msg)
        {
            mErrorList.Add(msg);
        }

        ///<summary>
        /// Check if there were any validation errors
        ///</summary>
        protected virtual bool ContainsErrorMessages()
        {
            return (mErrorList.Size > 0);
        }
        virtual public SpcfList<object> ErrorsList
        {
            get
            {
                return mErrorList;
            }
        }

        ///<summary>
        /// Clears the error messages
        ///</summary>
        public virtual void ClearErrorsList()
        {
            // Replaces the list instead of emptying it, so a list taken earlier from ErrorsList
            // keeps its old messages.
            mErrorList = SpcfFactory.Instance.CreateArrayList<object>();
        }

        ///<summary>
        /// Examine whether there are any error messages in the error list.
        /// Throw an InvalidParameterException containing all error
        /// messages if any error messages present. Does nothing if no error
        /// messages is present.
        ///</summary>
        public virtual void GenerateIPEIfNecessary(string objectName)
        {
            if (ContainsErrorMessages())
            {
                // Example: two errors on "Job" give "The Job object has 2 formatting errors. [0] a
                // [1] b ".
                string exceptionMessage = "The " + objectName + " object has " + mErrorList.Size + " formatting errors. ";
                for (int index = 0; index < ErrorsList.Size; index++)
                {
                    exceptionMessage = exceptionMessage + "[" + index + "] " + ErrorsList.GetItem(index) + " ";
                }

                InvalidParameterException exp = new InvalidParameterException(exceptionMessage);
                throw exp;
            }
        }
    }

}

/*
 * Validates the key-value pairs of an IClientContext. Each key must pass the OIP name check, each
 * value the description check, and each value type must be string, int or double. Errors are
 * collected in the base class's error list rather than thrown, and Validate returns true only when
 * none were added. ValidateStagesValue parses the IncludeStage entry as comma-separated unique
 * integers from -1 to 10 and returns the resulting set, adding an error if parsing fails.
 */
using System;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Primary;
using Intuit.Spc.Oip.Messaging.Client.Externalapi;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Exception;
using Intuit.Spc.Oip.Messaging.Client.Externalapi.Util;

namespace Intuit.Spc.Oip.Messaging.Client.Core.Validate
{
    public class ClientContextValidator : AbstractValidator
    {
        public const string VALTYPE_STRING = "string";
        public const string VALTYPE_INT = "int";
        public const string VALTYPE_DOUBLE = "double";
        private IClientContext mClientContext = null;

        public ClientContextValidator()
        {
        }

        public override bool Validate()
        {
            // With no context set there is nothing to check, so validation passes and any earlier
            // errors stay in the list.
            if (this.mClientContext == null)
            {
                return true;
            }
            else
            {
                // Clearing first makes the error list reflect only this run.
                this.ClearErrorsList();
                SpcfCollection<string> keys = this.mClientContext.KeyList();

                string errMsg;
                string key;
                ISpcfIterator<string> it = keys.Iterator;
                while (it.HasNext())
                {
                    key = it.Next();
                    if (!StringUtil.IsNameType(key))
                    {
                        errMsg = "IClientContext key (" + key + ") is not of type OIP Name.";
                        this.AddValidationErrorMessage(errMsg);
                    }

                    string value = this.mClientContext.Get(key);
                    if (!StringUtil.IsDescriptionType(value))
                    {
                        errMsg = "IClientContext value (" + value + ") for key (" + key + ") is not of type OIP Description.";
                        this.AddValidationErrorMessage(errMsg);
                    }

                    string vt = this.mClientContext.GetValueType(key);
                    // Equals compares case-sensitively, so a type such as "String" or "INT" is
                    // reported as unsupported.
                    if (!vt.Equals(VALTYPE_STRING) && !vt.Equals(VALTYPE_INT) && !vt.Equals(VALTYPE_DOUBLE))
                    {
                        errMsg = "IClientContext valType (" + vt + ") for key " + key + " is not supported.";
                        this.AddValidationErrorMessage(errMsg);
                    }
                }

                // The returned set is ignored here, and only the error this call may add affects
                // the result.
                this.ValidateStagesValue();
                return !this.ContainsErrorMessages();
            }
        }

        public virtual SpcfSet<int> ValidateStagesValue()
        {
            IClientContext cc = this.ClientContext;
            bool exceptionEncountered = false;
            // An absent or empty IncludeStage yields an empty set and adds no error.
            if (cc != null && !StringUtil.IsEmptyString(cc.Get("IncludeStage")))
            {
                SpcfSet<int> inStageSet = SpcfFactory.Instance.CreateHashSet<int>();
                SpcfStringBuilder inStageSB = SpcfStringBuilder.CreateInstance(cc.Get("IncludeStage"));

                try
                {
                    string[] inStageValues = SpcfStringUtil.Split(inStageSB.ToString(), ",");

                    // For example, "3,-1,10" gives the set {3, -1, 10}. By contrast, "3,3" fails
                    // on the duplicate, "11" fails the range check, and "x" fails to parse.
                    for (int iCount = 0; iCount < inStageValues.Length; ++iCount)
                    {
                        SpcfInteger value = SpcfInteger.ValueOf(inStageValues[iCount]);
                        if (value == null || value.IntValue() < -1 || value.IntValue() > 10)
                        {
                            throw new InvalidParameterException(inStageValues[iCount]);
                        }

                        if (inStageSet.Contains(value.IntValue()))
                        {
                            throw new InvalidParameterException(inStageValues[iCount]);
                        }

                        inStageSet.Add(value.IntValue());
                    }
                }
                catch (Exception)
                {
                    // Every exception from splitting or parsing lands here, and the single message
                    // quotes the whole IncludeStage value rather than the part that failed.
                    string errMsg = "ClientContext contains an invalid IncludeStage String. ";
                    errMsg = errMsg + "Value " + inStageSB + " is not of form 'x,y,z' or has subvalues which ";
                    errMsg = errMsg + "are non-unique or not between -1 and 10, inclusive.";
                    this.AddValidationErrorMessage(errMsg);
                    exceptionEncountered = true;
                }

                if (!exceptionEncountered)
                {
                    return inStageSet;
                }
            }

            // On error the partial set is dropped and an empty one returned, so the set alone does
            // not tell a bad value from a missing one.
            return SpcfFactory.Instance.CreateHashSet<int>();
        }

        public virtual IClientContext ClientContext
        {
            get { return this.mClientContext; }
            set { this.mClientContext = value; }
        }
    }
}

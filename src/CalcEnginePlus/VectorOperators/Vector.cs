/*
 * Defines the timestamped nullable value that every operator works with, and a list type that can
 * carry an error message instead of throwing. HasError is true for any non-empty message.
 */
using System.Collections.Generic;

namespace CalcEnginePlus.VectorOperators
{
    public interface ITimestampedValue    
    {
        System.DateTime Timestamp { get; set; }
        double? Value { get; set; } 
    }

    public class Vector<T> : List<T>
    {
        private string _errorMessage;
        public Vector() : base()
        {
            return;
        }

        public string ErrorMessage
        {
            get
            {
                return this._errorMessage;
            }
            set
            {
                this._errorMessage = value;
            }
        }

        public bool HasError
        {
            get { return !string.IsNullOrEmpty(this.ErrorMessage); }
        }
    }
}

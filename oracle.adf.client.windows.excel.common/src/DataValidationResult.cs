#region Imports

using System;
using System.Collections.Generic;

#endregion

namespace oracle.adf.client.windows.excel.common
{
    /// <summary>
    /// Represents a message that is the result of a data validation.
    /// </summary>
    public sealed class DataValidationMessage
    {

        #region Enums
        /// <summary>
        /// Level is compared by numeric value, and a lower value ranks as more severe.
        /// </summary>
        public enum MessageLevel
        {
            Error
        }
        #endregion
        #region Constructors

        /// <summary>
        /// Instantiates a new DataValidationMessage.
        /// </summary>
        /// <param name="message">the message text</param>
        /// <param name="action">the action text</param>
        /// <param name="level">the message level</param>
        public DataValidationMessage(String message, String action, MessageLevel level = MessageLevel.Error)
        {
            Message = message;
            Action = action;
            Level = level;
        }

        #endregion Constructors

        #region Public Methods

        internal String Message { get; private set; }

        internal String Action { get; private set; }

        internal MessageLevel Level { get; private set;}

        #endregion Public Methods
    }

    /// <summary>
    /// Represents the result of a data validation.
    /// </summary>
    public sealed class DataValidationResult
    {
        #region Fields

        /// <summary>
        /// Stays null until the first message is added, so Messages can return null.
        /// </summary>
        private IList<DataValidationMessage> m_messages;
        private DataValidationMessage.MessageLevel m_resultType;

        #endregion

        #region Constructors
        
        /// <summary>
        /// Instantiates a new DataValidationResult.
        /// </summary>
        public DataValidationResult()
        {
            m_messages = null;
        }

        #endregion

        #region Public Properties

        internal IList<DataValidationMessage> Messages
        {
            get { return m_messages; }
        }

        /// <summary>
        /// Adds a message to this Result.
        /// </summary>
        /// <param name="message">The message to be added.</param>
        public void Add(DataValidationMessage message)
        {
            if (m_messages == null)
            {
                m_messages = new List<DataValidationMessage>();
            }    
            m_messages.Add(message);

            // Keeps the lowest level seen across the added messages.
            if (m_messages.Count == 0 || message.Level < m_resultType)
            {
                m_resultType = message.Level;
            }
        }

        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// Gets whether this DataValidationResult contains any messages.
        /// </summary>
        /// <returns>true if this Result contains one or more messages; false otherwise</returns>
        public bool HasMessages
        {
            // Covers both the null list and the empty list.
            get { return m_messages != null && m_messages.Count > 0; }
        }

        /// <summary>
        /// The current source for the validation result
        /// </summary>
        public string CurrentSource { get; set; }

        #endregion
    }
}

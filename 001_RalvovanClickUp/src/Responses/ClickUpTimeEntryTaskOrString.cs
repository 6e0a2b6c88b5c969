/*
 * Holds either a string or a time-entry task. Each implicit conversion fills one field and leaves
 * the other null.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Ralvovan.ClickUp.Helpers;

namespace Ralvovan.ClickUp.Responses
{
    public struct ClickUpTimeEntryTaskOrString
    {
        public string String;
        public ClickUpTimeEntryTask TaskClass;

        /// <summary>
        /// Converting a null string still yields a value, with both fields null.
        /// </summary>
        public static implicit operator ClickUpTimeEntryTaskOrString(string String) => new ClickUpTimeEntryTaskOrString { String = String };
        public static implicit operator ClickUpTimeEntryTaskOrString(ClickUpTimeEntryTask TaskClass) => new ClickUpTimeEntryTaskOrString { TaskClass = TaskClass };
    }
}

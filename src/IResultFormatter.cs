/*
 * Formats a result as text, using a stored or given format string.
 */
using System;

internal interface IResultFormatter
{
    String FormatResult();

    String FormatResult(String formatString);

    String FormatString { get; set; }
    
}

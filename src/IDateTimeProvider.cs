/*
 * Supplies a date and time through a single GetDateTime call.
 */
using System;

internal interface IDateTimeProvider
{
    DateTime GetDateTime();
}

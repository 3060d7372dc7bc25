/*
 * Private handlers shaped for settings-changing and settings-saving events; both bodies are empty
 * and cancel nothing.
 */
using System.ComponentModel;
using System.Configuration;

sealed class ConfigChangeHandlers
{
    private void SettingChangingEventHandler(object sender, SettingChangingEventArgs e)
    {
    }

    private void SettingsSavingEventHandler(object sender, CancelEventArgs e)
    {
    }
}

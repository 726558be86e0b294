# Does for pwsh what Windows PowerShell's Add-PSSnapin does for this snap-in: it creates RMSPSSnapin
# (whose constructor starts the logger, the client certificate install and the connection hooks),
# registers the snap-in's cmdlet and format entries in a new runspace, and runs the given script there
# (its errors come out with its output).
#   pwsh out/Use-RMSnapin.ps1 -Script 'Connect-RMServer 127.0.0.1 -UserName u -Password (ConvertTo-SecureString p -AsPlainText -Force); Get-RMExtension'
param([Parameter(Mandatory = $true)] [string] $Script)

$assembly = [System.Reflection.Assembly]::LoadFrom((Join-Path $PSScriptRoot 'Galnoren.ReplayManager.Scripting.dll'))
$snapIn = [System.Activator]::CreateInstance($assembly.GetType('ReplayManagerPSSnapin.RMSPSSnapin'))

$state = [System.Management.Automation.Runspaces.InitialSessionState]::CreateDefault()
foreach ($entry in $snapIn.Cmdlets) {
    $state.Commands.Add([System.Management.Automation.Runspaces.SessionStateCmdletEntry]::new($entry.Name, $entry.ImplementingType, $entry.HelpFileName))
}
foreach ($entry in $snapIn.Formats) {
    $state.Formats.Add([System.Management.Automation.Runspaces.SessionStateFormatEntry]::new((Join-Path $PSScriptRoot $entry.FileName)))
}

$runspace = [System.Management.Automation.Runspaces.RunspaceFactory]::CreateRunspace($Host, $state)
$runspace.Open()
try {
    $shell = [System.Management.Automation.PowerShell]::Create($runspace)
    $null = $shell.AddScript($Script)
    $shell.Commands.Commands[0].MergeMyResults('Error', 'Output')
    $shell.Invoke()
}
finally {
    $runspace.Dispose()
}

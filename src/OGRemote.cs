/*
 * Remote configuration. Config holds the local defaults of RemoteConfig from the moment the plugin
 * exists, so plugins initialized before this one can read it.
 */
public class OGRemote : BasePlugin
{
    public RemoteConfig Config { get; private set; } = new RemoteConfig();
}

/// <summary>
/// Defines a pattern to access the build configuration of a build.
/// </summary>
public class BuildConfiguration
{
    /// <summary>
    /// This is created eagerly, and all flags start false. Only BetaEnabled can be set from outside
    /// the class.
    /// </summary>
    static BuildConfiguration g_instance = new BuildConfiguration();
    private BuildConfiguration()
    {
        this.DeveloperEnabled = false;
        this.BetaEnabled = false;
        this.DemoEnabled = false;
    }
    
    public static BuildConfiguration Settings
    {
        get
        {
            return g_instance;
        }
    }
    
    public bool DeveloperEnabled
    {
        get;
        private set;
    }

    public bool DemoEnabled
    {
        get;
        private set;
    }

	public bool BetaEnabled
	{
		get;
		set;
	}
}

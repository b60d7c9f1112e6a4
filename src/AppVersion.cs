/// <summary>
/// Version of the app or of its saved data, ordered by major, then minor, then revision.
/// </summary>
public struct AppVersion
{
	public int major;
	public int minor;
	public int revision;

	public AppVersion(int _major, int _minor, int _revision)
	{
		major = _major;
		minor = _minor;
		revision = _revision;
	}

	public int CompareTo(AppVersion _other)
	{
		if (major != _other.major) {
			return major.CompareTo(_other.major);
		}
		if (minor != _other.minor) {
			return minor.CompareTo(_other.minor);
		}
		return revision.CompareTo(_other.revision);
	}

	public override string ToString()
	{
		return string.Format("{0}.{1}.{2}", major, minor, revision);
	}
}

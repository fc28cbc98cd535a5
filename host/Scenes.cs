// Stands in for the engine scenes and prefabs (Unity's .unity and .prefab files are not here):
// Register() tells the engine stand-in what each scene and prefab holds, through Engine.RegisterScene / RegisterPrefab.
public static class Scenes
{
    public static void Register()
    {
    }
}

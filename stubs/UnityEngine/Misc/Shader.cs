// Stand-in for Unity's UnityEngine.Shader: a named shader; Find(name) gives a shader of that name (no shader code here).
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }
}

/*
 * Memoizes Resources.Load textures and Shader.Find shaders by name in static dictionaries shared
 * across the program, so each name is looked up once. A failed lookup is stored as well and
 * returned on every later call.
 */
using UnityEngine;
using System.Collections.Generic;

class ResourceCache  {
	
	private static Dictionary<string, Texture> textureCache = new Dictionary<string, Texture>();
	private static Dictionary<string, Shader> shaderCache = new Dictionary<string, Shader>();
	
	
	public static Texture LoadTexture(string textureName) {
		if (!textureCache.ContainsKey(textureName)) {
			textureCache[textureName] = Resources.Load<Texture>(textureName);
		}
		
		return textureCache[textureName];
	}
	
	public static Shader LoadShader(string shaderName) {
		if (!shaderCache.ContainsKey(shaderName)) {
			shaderCache[shaderName] = Shader.Find(shaderName);
		}
		return shaderCache[shaderName];
	}
}

// Stand-in for the engine's (Unity's) sprite atlas: sprites looked up by name.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public SpriteAtlas(string name, params Sprite[] sprites)
        {
            this.name = name;
            foreach (Sprite s in sprites) Add(s);
        }

        public void Add(Sprite sprite) => sprites[sprite.name] = sprite;


        /// <summary>The sprite of that name, or null.</summary>
        public Sprite GetSprite(string name) => name != null && sprites.TryGetValue(name, out Sprite s) ? s : null;
    }
}

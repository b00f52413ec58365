/*
 * Editor form of the battle map that adds army markers and a paintable ground texture. Awake
 * creates a black texture with five pixels per hex on each axis and assigns it to the ground
 * material, and PaintTerrain writes square brushes into it. LayoutArmies places two armies of six
 * markers through the armies child, and FixEnvironment moves scenery to the hex nearest it.
 */
using UnityEngine;
using System.Xml;
using System.IO;

namespace MapEditor {
    public class EditorBattleMap : BattleMapController {

        private ArmiesLayoutController _armiesLayout;
        public int _subdivision;

        private Texture2D _groundTexture;

        public override void Awake() {
            base.Awake();
            _armiesLayout = transform.Find("armies").GetComponent<ArmiesLayoutController>();
            this._subdivision = 5;
            // Linear colour space with no mipmaps; a 20 by 20 map gives a 100 by 100 pixel
            // texture. Width and Height are read from the base class at Awake time.
            _groundTexture = new Texture2D(Width * _subdivision, Height * _subdivision, TextureFormat.ARGB32, false, true);
            for(int x = 0; x < _groundTexture.width; x += 1) {
                for(int y = 0; y < _groundTexture.height; y += 1) {
                    _groundTexture.SetPixel(x, y, Color.black);
                }
            }
            _groundTexture.Apply();
            MeshRenderer mesh = transform.Find("ground").GetComponent<MeshRenderer>();
            mesh.material.mainTexture = _groundTexture;
        }

        public GameObject SelectUnit(HexagonController hexagon) {
            return _armiesLayout.SelectUnit(hexagon);
        }

        /// <summary>
        /// Places six markers for one army on columns 4 to 9 of the given row.
        /// </summary>
        private void LayoutArmy(int index, int row) {
            _armiesLayout.AddUnit(index, GetHexagonObject(4, row));
            _armiesLayout.AddUnit(index, GetHexagonObject(5, row));
            _armiesLayout.AddUnit(index, GetHexagonObject(6, row));
            _armiesLayout.AddUnit(index, GetHexagonObject(7, row));
            _armiesLayout.AddUnit(index, GetHexagonObject(8, row));
            _armiesLayout.AddUnit(index, GetHexagonObject(9, row));
        }

        /// <summary>
        /// Army 0 goes on row 2 and army 1 on row 17, so smaller grids hand null hexes to AddUnit.
        /// </summary>
        public void LayoutArmies() {
            LayoutArmy(0, 2);
            LayoutArmy(1, 17);
        }

        /// <summary>
        /// Maps world X/Z onto the texture for a 20 by 20 unit ground, flipping both axes, then
        /// paints a square of side 2·brushSize - 1 clipped to the texture. Example: (5, 0, 15) on
        /// 100 pixels gives p = (0.75, 0.25), or pixel (75, 25), and brush size 2 covers 74 to 76
        /// on each axis; a size of 0 or less paints nothing.
        /// </summary>
        public void PaintTerrain(TerrainType type, int brushSize, Vector3 worldPosition) {
            Vector2 groundSize = new Vector2(20, 20);
            Vector2 p = new Vector2(worldPosition.x / groundSize.x, worldPosition.z / groundSize.y);
            p = new Vector2(1, 1) - p;
            int textureX = (int)(p.x * _groundTexture.width);
            int textureY = (int)(p.y * _groundTexture.height);
            Color color = Color.red;
            for(int dx = -(brushSize - 1); dx < brushSize; dx += 1) {
                for (int dy = -(brushSize - 1); dy < brushSize; dy += 1) {
                    int x = textureX + dx;
                    int y = textureY + dy;
                    if (x >= 0 && x < _groundTexture.width && y >= 0 && y < _groundTexture.height) {
                        _groundTexture.SetPixel(x, y, color);
                    }
                }
            }
            _groundTexture.Apply();
        }

        /// <summary>
        /// Writes the texture as PNG bytes to a file named test under the data path, replacing any
        /// earlier file.
        /// </summary>
        private void SaveGroundTexture() {
            File.WriteAllBytes(Application.dataPath + "/test", _groundTexture.EncodeToPNG());
        }

        public void FixEnvironment() {
            for(int x = 0; x < _width; x += 1) {
                for(int y = 0; y < _height; y += 1) {
                    Transform envs = _grid[x, y].GetEnvironment();
                    // Reparents each scenery object to the hex nearest its position when that
                    // differs from its recorded field. Walks the children from the last, since
                    // AddEnvironment detaches them.
                    for(int i = envs.childCount - 1; i >= 0; i -= 1) {
                        Transform t = envs.GetChild(i);
                        EnvironmentController e = t.GetComponent<EnvironmentController>();
                        Vector3 envPos = e.transform.position;
                        // The nearest grid hex within two radii of the object's position.
                        GameObject hexPos = GetHexagonObject(envPos);
                        GameObject envPlace = e.GetField();
                        if(hexPos != envPlace) {
                            HexagonController hex = hexPos.GetComponent<HexagonController>();
                            hex.AddEnvironment(e.gameObject, true);
                        }
                    }
                }
            }
        }

        protected override void SerializeMap(XmlWriter writer) {
            base.SerializeMap(writer);
        }
    }
}

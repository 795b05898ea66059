using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using App;
using GameAssets;
using MeshGeneration;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The battlefield: cell meshes, path lines, area borders, the effects and the floating text. The grid is
    // Resources/CoverMap.bytes (ground at height 0 over columns 0..9, a platform at 2.5 over rows 10..19).
    public class BattlefieldTests
    {
        /// <summary>
        /// World centre of a grid cell as GridPathfinder places it; the path test compares mesh
        /// corners against these centres.
        /// </summary>
        private static Vector3 Cell(int x, int y)
        {
            return GridPathfinder.CellToWorld(new GridPoint(x, y));
        }

        /// <summary>
        /// If no object has that name, Find gives null and the GetComponent call throws, so a
        /// missing mesh shows up as an exception rather than as a failed assertion.
        /// </summary>
        private static Mesh MeshOf(string name)
        {
            return GameObject.Find(name).GetComponent<MeshFilter>().sharedMesh;
        }

        /// <summary>
        /// Counts live components of type T, optionally only those on objects with the given name;
        /// a null name counts every one.
        /// </summary>
        private static int Alive<T>(string name = null) where T : Component
        {
            return Object.FindObjectsOfType<T>().Count(c => name == null || c.name == name);
        }

        [Fact]
        public void CellQuadsAndTheMadeMeshesFollowTheirCells()
        {
            PlayerLoop.Reset();
            // Three cell instances of one quad each, so the combined mesh below has 3 × 4 = 12
            // vertices and 3 × 6 = 18 indices.
            CellDrawer drawer = new CellDrawer(new Material(Shader.Find("Unlit")), new Vector2(0.5f, 0.5f)).Build(new List<CellInstance>
            {
                new CellInstance(Vector3.zero, Vector2.zero), new CellInstance(Vector3.right, new Vector2(0.5f, 0f), 1), new CellInstance(Vector3.forward, Vector2.zero, 2)
            });

            Mesh cells = MeshOf("Cells");
            Assert.Equal(12, cells.vertices.Length);
            Assert.Equal(18, cells.triangles.Length);
            // Vertex 5 is a corner of the second quad, the cell at Vector3.right; its expected u
            // of 1 matches that cell's 0.5 offset plus the 0.5 tile width given to the drawer.
            Assert.Equal(new Vector3(1.4f, 0f, 0.4f), cells.vertices[5]);
            Assert.Equal(new Vector2(1f, 0f), cells.uv[5]);
            // The cells' object is lifted 0.05 above the ground plane.
            Assert.Equal(0.05f, GameObject.Find("Cells").transform.position.y);
            drawer.Clear();
            // Destroy takes effect at the end of a frame, so a frame must run before the drawer's
            // object is expected to be gone.
            PlayerLoop.RunFrame();
            Assert.Null(GameObject.Find("CellDrawer"));

            // A six-unit arc has 84 vertices and 240 indices (80 triangles) and bulges more than 3
            // units above the line between its ends.
            Mesh arc = MeshFactory.CreateArc(Vector3.zero, new Vector3(6f, 0f, 0f));
            Assert.Equal(84, arc.vertices.Length);
            Assert.Equal(240, arc.triangles.Length);
            Assert.True(arc.bounds.max.y > 3f);
            // A cross of size 3 is four triangles, 12 indices.
            Assert.Equal(12, MeshFactory.CreateCross(3f).triangles.Length);
        }

        [Fact]
        public void APathLineHasATilePerCellSupportsInRedAndTheHighlightOnTheTutorialLocation()
        {
            PlayerLoop.Reset();
            // The grid must be loaded before Cell or the drawers use it.
            GridPathfinder.LoadFromAsset(Resources.Load<TextAsset>("CoverMap"));
            // Five points: three cells east along row 0, then two north along column 2, so the
            // line turns at (2, 0).
            List<Vector3> path = new List<Vector3> { Cell(0, 0), Cell(1, 0), Cell(2, 0), Cell(2, 1), Cell(2, 2) };

            // The second argument marks (1, 0) and the third (2, 1); five tiles of one quad each
            // give 20 vertices and 30 indices.
            PathLineDrawer line = new PathLineDrawer(path, new[] { new GridPoint(1, 0) }, new[] { new GridPoint(2, 1) });

            Mesh mesh = line.LineRoot.transform.Find("PathLine").GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal(20, mesh.vertices.Length);
            Assert.Equal(30, mesh.triangles.Length);
            // Tile 2 (vertices 8 to 11) is cell (2, 0); this corner lies 0.65, half a cell, out
            // along both x and z.
            Assert.Equal(Cell(2, 0) + new Vector3(0.65f, 0f, 0.65f), mesh.vertices[9]);
            Assert.Equal(new Vector2(0.25f, 1f), mesh.uv[0]);   // the start tile
            Assert.Equal(new Vector2(0.75f, 0.75f), mesh.uv[7]);  // the attack tile
            Assert.Equal(new Vector2(0.75f, 1f), mesh.uv[9]);   // the turn
            // Vertex 12 starts tile 3, cell (2, 1), given in the third argument, which takes the
            // red; vertex 8, on the unmarked turn at (2, 0), takes the orange.
            Assert.Equal((Color)new Color32(255, 0x42, 0, 255), mesh.colors[12]);
            Assert.Equal((Color)new Color32(255, 0xc0, 0, 255), mesh.colors[8]);
            // Outside the tutorial location only the PathLine child is made.
            Assert.Equal(1, line.LineRoot.transform.childCount);

            // LevelLoader's private static locationUid is set by reflection to take the tutorial
            // branch; the finally block puts null back so later tests, which share this static
            // state, don't run as the tutorial.
            FieldInfo location = typeof(LevelLoader).GetField("locationUid", BindingFlags.NonPublic | BindingFlags.Static);
            location.SetValue(null, LocationsBook.TutorialLocation);
            try
            {
                PathLineDrawer tutorialLine = new PathLineDrawer(path, new GridPoint[0], null);
                // On the tutorial location a highlight clone sits 0.1 above the path's last point.
                Assert.Equal(path[4] + Vector3.up * 0.1f, tutorialLine.LineRoot.transform.Find("CellHilight(Clone)").position);
                // A one-point path makes no PathLine child at all.
                Assert.Null(new PathLineDrawer(path.Take(1).ToList(), null, null).LineRoot.transform.Find("PathLine"));
            }
            finally
            {
                location.SetValue(null, null);
            }
        }

        [Fact]
        public void AnAreaBorderOutlinesItsCellsAtTheHighestTopAndTakesTheCastleColour()
        {
            PlayerLoop.Reset();
            GridPathfinder.LoadFromAsset(Resources.Load<TextAsset>("CoverMap"));
            // One cell with a MoveArea border gives 16 vertices and 24 indices, four quads.
            AreaBorderDrawer single = new AreaBorderDrawer(AreaBorderDrawer.Type.MoveArea);
            single.BuildBorder(new HashSet<GridPoint> { new GridPoint(2, 2) });
            Assert.Equal(16, MeshOf("RoundBorderDrawer").vertices.Length);
            Assert.Equal(24, MeshOf("RoundBorderDrawer").triangles.Length);
            Assert.Equal("MoveArea", GameObject.Find("RoundBorderDrawer").GetComponent<MeshRenderer>().sharedMaterial.name);
            // The border is cleared and a frame run so that the next lookup by the same name finds
            // only the builder's border.
            single.ClearBorder();
            PlayerLoop.RunFrame();

            // Two groups make one 2x2 block: an outer corner and two edge pieces in each cell, one cell on the platform.
            AreaBorderDrawer.BorderBuilder builder = new AreaBorderDrawer.BorderBuilder(AreaBorderDrawer.Type.KingOfTheCastle)
                .AddCellGroup(new HashSet<GridPoint> { new GridPoint(2, 9), new GridPoint(3, 9) })
                .AddCellGroup(new HashSet<GridPoint> { new GridPoint(2, 10), new GridPoint(3, 10) });
            // Rows 9 and 10 straddle the ground and the platform, yet every vertex sits at 2.52,
            // 0.02 above the higher top of 2.5. The x size traces as 1.3 between the two column
            // centres plus 17/16 × 0.65 = 0.690625 on each side: 1.3 + 1.38125 = 2.68125.
            builder.Build();
            Mesh block = MeshOf("RoundBorderDrawer");
            // Four cells × three pieces × four vertices = 48.
            Assert.Equal(48, block.vertices.Length);
            Assert.All(block.vertices, v => Assert.Equal(2.52f, v.y, 3));
            Assert.Equal(1.3f * 33f / 16f, block.bounds.size.x, 3);   // one cell between centres, 17/16 of a half past each

            AreaBorderDrawer castle = new AreaBorderDrawer(AreaBorderDrawer.Type.KingOfTheCastle);
            castle.BuildBorder(new HashSet<GridPoint> { new GridPoint(5, 5) });
            // Last is taken because the builder's border, with the same object name, is still
            // alive at this point.
            MeshRenderer renderer = Object.FindObjectsOfType<MeshRenderer>().Last(r => r.name == "RoundBorderDrawer");
            // Three calls trace the colour choice: (3, 1) gives Blue, (1, 3) gives Red, and the
            // tie (2, 2) gives BlueRed.
            castle.SetCastleOwnership(3, 1);
            Assert.Equal("KingOfTheCastle_Blue", renderer.sharedMaterial.name);
            castle.SetCastleOwnership(1, 3);
            Assert.Equal("KingOfTheCastle_Red", renderer.sharedMaterial.name);
            castle.SetCastleOwnership(2, 2);
            Assert.Equal("KingOfTheCastle_BlueRed", renderer.sharedMaterial.name);
            // Both the builder's border and the castle's must be released before the frame for no
            // RoundBorderDrawer to remain.
            builder.ReleaseBorder();
            castle.ClearBorder();
            PlayerLoop.RunFrame();
            Assert.Equal(0, Alive<MeshFilter>("RoundBorderDrawer"));
        }

        [Theory]
        [InlineData(GrenadeFx.Mode.Grenade, 5)]
        [InlineData(GrenadeFx.Mode.Leapfrog, 5)]
        [InlineData(GrenadeFx.Mode.Napalm, 0)]
        [InlineData(GrenadeFx.Mode.Sticky, 0)]
        [InlineData(GrenadeFx.Mode.Null, 0)]
        [InlineData(GrenadeFx.Mode.RemoteMine, 0)]
        public void AGrenadeFliesExplodesCallsBackAndGoes(GrenadeFx.Mode mode, int parts)
        {
            PlayerLoop.Reset();
            int exploded = 0;
            // Thrown from the origin to five units east; the callback counts explosions, so a
            // second call would show up.
            GrenadeFx.Spawn(Vector3.zero, new Vector3(5f, 0f, 0f), () => exploded++, mode);
            // Twenty frames are a third of a second, so the projectile is still in the air between
            // x 1 and 4 and above y 1; Napalm flies a bottle, the other modes a grenade model.
            PlayerLoop.Run(20);
            Transform projectile = GameObject.Find(mode == GrenadeFx.Mode.Napalm ? "weapon_bottle_napalm(Clone)" : "GrenadeLow(Clone)").transform;
            Assert.True(projectile.position.y > 1f && projectile.position.x > 1f && projectile.position.x < 4f);
            Assert.Equal(0, exploded);

            PlayerLoop.Run(30);   // the throw takes 0.7 s
            Assert.Equal(1, exploded);
            Assert.Null(GameObject.Find("GrenadeLow(Clone)"));
            // After 50 frames (0.83 s) exactly one explosion has happened; Grenade and Leapfrog
            // leave five ExplosionPart objects above 0.1, the other modes none.
            Assert.Equal(parts, Alive<ExplosionPart>());
            Assert.All(Object.FindObjectsOfType<ExplosionPart>(), p => Assert.True(p.transform.position.y > 0.1f));
            // Three more seconds remove the GrenadeFx object and every part, and no late second
            // explosion happens.
            PlayerLoop.Run(180);
            Assert.Null(GameObject.Find("GrenadeFx"));
            Assert.Equal(0, Alive<ExplosionPart>());
            Assert.Equal(1, exploded);
        }

        [Theory]
        [InlineData(WeaponAnimationClass.Pistol, 1, 0, 0)]
        [InlineData(WeaponAnimationClass.MashineGun, 6, 0, 0)]
        [InlineData(WeaponAnimationClass.ShotGun, 1, 5, 0)]
        [InlineData(WeaponAnimationClass.Sniper, 1, 0, 1)]
        [InlineData(WeaponAnimationClass.Knife, 0, 0, 0)]
        public void AShotSendsRaysSplashesAndTrailsToTheTargetAndGoes(WeaponAnimationClass weapon, int rays, int pellets, int trails)
        {
            PlayerLoop.Reset();
            GameObject shooter = new GameObject("Shooter");
            GameObject target = new GameObject("Target");
            target.transform.position = new Vector3(10f, 0f, 0f);
            GameObject effect = new GameObject("Shot");
            effect.transform.parent = shooter.transform;
            // The shot object is a child of the shooter and aims at a target ten units along x;
            // the first Initialize argument is null.
            effect.AddComponent<ShotFx>().Initialize(null, target, weapon);

            HashSet<Transform> seenRays = new HashSet<Transform>(), seenPellets = new HashSet<Transform>();
            HashSet<TrailRenderer> seenTrails = new HashSet<TrailRenderer>();
            float farthest = 0f;
            // At most 60 frames, stopping early once the effect is destroyed, since the engine's
            // == treats a destroyed object as null.
            for (int frame = 0; frame < 60 && effect != null; frame++)
            {
                // The sets count each object once however many frames it is seen: an active "Ray"
                // counts as a ray, a "Splash" scaled to 0.3 as a pellet.
                foreach (MeshFilter part in Object.FindObjectsOfType<MeshFilter>())
                {
                    if (part.name == "Ray" && part.gameObject.activeSelf)
                    {
                        seenRays.Add(part.transform);
                        // The farthest x any ray reaches must pass 8 of the target's 10.
                        farthest = Mathf.Max(farthest, part.transform.position.x);
                    }
                    else if (part.name == "Splash" && part.transform.localScale == Vector3.one * 0.3f)
                    {
                        seenPellets.Add(part.transform);
                    }
                }
                seenTrails.UnionWith(Object.FindObjectsOfType<TrailRenderer>());
                PlayerLoop.RunFrame();
            }

            // Expected per weapon: pistol one ray, machine gun six, shotgun one ray and five
            // pellets, sniper one ray and one trail, knife nothing.
            Assert.Equal(rays, seenRays.Count);
            Assert.Equal(pellets, seenPellets.Count);
            Assert.Equal(trails, seenTrails.Count);
            Assert.True(rays == 0 || farthest > 8f);
            Assert.All(seenTrails, t => Assert.True(t.startWidth > 0.6f && t.endWidth > 0.6f));   // faded out
            // A further second removes the shot and every MeshFilter it made.
            PlayerLoop.Run(60);
            Assert.Null(GameObject.Find("Shot"));
            Assert.Equal(0, Alive<MeshFilter>());
        }

        [Theory]
        [InlineData("ThrowBack")]
        [InlineData("Teleporter")]
        [InlineData("HealingAura")]
        [InlineData("Treatment")]
        [InlineData("TreatmentHealer")]
        [InlineData("StunStars")]
        public void AnEffectRunsToItsEndAndRemovesItsObjects(string effect)
        {
            // The UI root comes from WidgetTests.UiRoot; each case below runs its effect to the
            // end and returns.
            GameObject root = WidgetTests.UiRoot();
            GameObject unit = new GameObject("Unit");
            GameObject healer = new GameObject("Healer");
            healer.transform.position = new Vector3(3f, 0f, 0f);
            switch (effect)
            {
            case "ThrowBack":
                int thrown = 0;
                // The throw-back targets a fixed point five units east and counts its callback.
                new GameObject("Host").AddComponent<ThrowBackShotFx>().Setup(new PositionTarget(new Vector3(5f, 0f, 0f)), unit, () => thrown++);
                PlayerLoop.Run(20);
                // After 20 frames the flash is at the target point and the callback hasn't fired;
                // after 35 it has fired once and the flash is gone.
                Assert.Equal(new Vector3(5f, 0f, 0f), GameObject.Find("ThrowBackShotFlash(Clone)").transform.position);
                Assert.Equal(0, thrown);
                PlayerLoop.Run(15);
                Assert.Equal(1, thrown);
                Assert.Null(GameObject.Find("ThrowBackShotFlash(Clone)"));
                Vector3 chest = Vector3.up * 1.1f;
                // The target flash sits on the unit's chest, 1.1 up, moved 0.5 toward the target
                // point.
                Assert.Equal(chest + (new Vector3(5f, 0f, 0f) - chest).normalized * 0.5f, GameObject.Find("ThrowBackShotTargetFlash(Clone)").transform.position);
                PlayerLoop.Run(10);
                Assert.Null(GameObject.Find("ThrowBackShotTargetFlash(Clone)"));
                // After 45 frames both flashes are gone and the component has removed itself from
                // its host.
                Assert.Null(GameObject.Find("Host").GetComponent<ThrowBackShotFx>());
                return;
            case "Teleporter":
                // At 30 frames the teleporter has grown past scale 1 but isn't open; at 54 it is
                // open, turned and still at its spawn point; at 74 it is finished with its
                // cylinder removed.
                TeleporterEffect teleporter = TeleporterEffect.Spawn(new Vector3(1f, 0f, 1f)).Begin();
                PlayerLoop.Run(30);
                Assert.True(teleporter.transform.localScale.x > 1f && !teleporter.IsOpen());
                PlayerLoop.Run(24);
                Assert.True(teleporter.IsOpen() && !teleporter.IsFinished());
                Assert.NotEqual(Quaternion.identity, teleporter.transform.rotation);
                Assert.Equal(new Vector3(1f, 0f, 1f), teleporter.transform.position);
                PlayerLoop.Run(20);
                Assert.True(teleporter.IsFinished());
                Assert.Null(GameObject.Find("SelfSpawnCylinder(Clone)"));
                return;
            case "HealingAura":
                // The aura's host object is moved onto the healer, 0.1 above it, and is destroyed
                // within 70 frames.
                unit.AddComponent<HealingAuraFx>().Play(healer.transform, 200f);
                PlayerLoop.Run(30);
                Assert.Equal(new Vector3(3f, 0.1f, 0f), unit.transform.localPosition);
                Assert.True(unit.GetComponentInChildren<RadialRays>().alpha > 0.5f);
                PlayerLoop.Run(40);
                Assert.Null(GameObject.Find("Unit"));
                return;
            case "Treatment":
                // The Treatment effect object follows the healer; within 120 frames it and all its
                // bubbles are gone.
                unit.AddComponent<TreatmentFx>().FollowTarget(healer.transform);
                PlayerLoop.Run(20);
                Assert.Equal(healer.transform.position, GameObject.Find("TreatmentFx").transform.position);
                PlayerLoop.Run(100);
                Assert.Null(GameObject.Find("TreatmentFx"));
                Assert.Equal(0, Alive<BubbleParticle>());
                return;
            case "TreatmentHealer":
                unit.AddComponent<TreatmentHealerFx>().SetEndpoints(unit.transform, healer.transform);
                PlayerLoop.Run(30);   // the particles age in seconds
                Assert.Equal(0.5f, Object.FindObjectsOfType<TreatmentHealerParticle>().Max(p => p.LiveTime), 3);
                PlayerLoop.Run(60);
                // After 90 frames 66 SimpleSprite objects are alive; 120 more remove the effect
                // and every particle.
                Assert.Equal(66, Alive<SimpleSprite>());
                PlayerLoop.Run(120);
                Assert.Null(GameObject.Find("TreatmentHealerFx"));
                Assert.Equal(0, Alive<TreatmentHealerParticle>());
                return;
            case "StunStars":
                // Made with no parent; the stars follow the healer two units up and consist of 12
                // PrimarySprite children.
                StunStarsFx stars = GameObjectUtils.CreateChild<StunStarsFx>(null).Setup(healer.transform, Vector3.up * 2f);
                PlayerLoop.Run(5);
                Assert.Equal(new Vector3(3f, 2f, 0f), stars.transform.position);
                Assert.Equal(12, stars.GetComponentsInChildren<PrimarySprite>().Length);
                // Destroying the followed object removes every star within five frames.
                Object.Destroy(healer);
                PlayerLoop.Run(5);
                Assert.Equal(0, Alive<PrimarySprite>());
                return;
            }
        }

        [Fact]
        public void MarkersFollowTheirTargetsAndASpriteSnapsItsPositionOnce()
        {
            PlayerLoop.Reset();
            Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            // The main camera stays at the origin, tilted 30° about x.
            camera.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
            GameObject unit = new GameObject("Unit");
            unit.transform.position = new Vector3(2f, 0f, 3f);
            IconFx icon = new GameObject("Icon").AddComponent<IconFx>().Setup(unit.transform, FightUiSprites.FightUiAtlas(), "health_icon_small");
            PointingEnabledFx pointing = new GameObject("Pointing").AddComponent<PointingEnabledFx>();
            pointing.Target(unit.transform);
            // The billboard five units along z turns its forward axis back toward the camera's
            // position, giving z = -1, not along the camera's own forward, whose z would be about
            // 0.87.
            Billboard board = new GameObject("Board").AddComponent<Billboard>();
            board.transform.position = new Vector3(0f, 0f, 5f);
            PlayerLoop.Run(15);
            Assert.Equal(-1f, board.transform.forward.z, 3);
            // The icon floats 2.7 above the unit and copies the camera's rotation; the pointing
            // marker sits 0.1 above the unit, laid flat by Euler(90, 90, 0).
            Assert.Equal(new Vector3(2f, 2.7f, 3f), icon.transform.position);
            Assert.Equal(camera.transform.rotation, icon.transform.rotation);
            Assert.Equal(new Vector3(2f, 0.1f, 3f), pointing.transform.position);
            Assert.Equal(Quaternion.Euler(90f, 90f, 0f), pointing.transform.localRotation);

            UIAtlas atlas = FightUiSprites.FightUiAtlas();
            SimpleSprite sprite = new GameObject("Sprite").AddComponent<SimpleSprite>().Initialize(new Material(Shader.Find("Unlit")), atlas);
            // ApplyTransform is called twice on a fractional position: (10.3, 4.7) must drop its
            // fractions to (10, 4) and stay there, not round to the nearest (10, 5).
            sprite.SetSpriteName("bullet_icons").transform.localPosition = new Vector3(10.3f, 4.7f, 2f);
            sprite.ApplyTransform();
            sprite.ApplyTransform();
            int size = atlas.GetSprite("bullet_icons").width;   // square, even in every DPI bucket
            Assert.Equal(new Vector3(10f, 4f, 2f), sprite.transform.localPosition);
            // The scale becomes the sprite's pixel size on x and y, z left at 1.
            Assert.Equal(new Vector3(size, size, 1f), sprite.transform.localScale);
        }

        /// <summary>
        /// A UI root, a main camera at (0, 1.5, -10) and a FloatingLabelManager on an object named
        /// Unit; SetParent is called before the manager is made.
        /// </summary>
        private static GameObject Battle(out FloatingLabelManager labels)
        {
            GameObject root = WidgetTests.UiRoot();
            Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 1.5f, -10f);
            FloatingLabelManager.SetParent(root);
            labels = new GameObject("Unit").AddComponent<FloatingLabelManager>();
            return root;
        }

        private static UILabel[] Labels()
        {
            // Only labels under FloatingLabelManagerPanel count, so other UI labels in the scene
            // are ignored.
            return Object.FindObjectsOfType<UILabel>().Where(l => l.transform.parent.name == "FloatingLabelManagerPanel").ToArray();
        }

        [Fact]
        public void FloatingLabelsComeOneEveryFifthOfASecondRiseAndGo()
        {
            Battle(out FloatingLabelManager manager);
            // Three labels queued at once appear one per 12 frames, a fifth of a second: none
            // after 11 frames, the first at 12, the second by 25 and the third by 38.
            manager.CreateLabel("-12", Color.red, false, FloatingLabelCurveMode.Up);
            manager.CreateWithRotation("-40", Color.red, true, FloatingLabelCurveMode.Left, 1);
            EmptyGeometryBase pulsing = manager.CreatePulsing("Aim", Color.white, false, FloatingLabelCurveMode.Right);
            PlayerLoop.Run(11);
            Assert.Empty(Labels());
            PlayerLoop.Run(1);
            UILabel first = Assert.Single(Labels());
            Assert.Equal("-12", first.text);
            Assert.Equal(new Vector3(640f, 360f, 10f), first.transform.localPosition);
            PlayerLoop.Run(13);
            Assert.Equal(2, Labels().Length);
            // The label created with true also brings a critical_damage_splash sprite.
            UISprite splash = Object.FindObjectsOfType<UISprite>().Single(s => s.spriteName == "critical_damage_splash");
            Assert.True(first.transform.localPosition.y > 430f);   // half way up its 200 in a fifth of its second
            PlayerLoop.Run(13);
            Assert.Equal(3, Labels().Length);
            // The pulsing label's text changes and it is told to go after 0.1 s.
            manager.ChangeText(pulsing, "Aimed");
            manager.RemoveLabel(pulsing, 0.1f);
            // At frame 78 the first label, shown at frame 12, has lived 66 frames, 1.1 s.
            PlayerLoop.Run(40);
            Assert.DoesNotContain(first, Labels());   // gone after its second
            Assert.Contains("Aimed", Labels().Select(l => l.text));
            Assert.True(splash.alpha < 0.5f);
            // A further second clears every label and leaves the splash with no parent.
            PlayerLoop.Run(60);
            Assert.Empty(Labels());
            Assert.Null(splash.gameObject.transform.parent);
        }

        [Fact]
        public void MessagesRiseFadeAndGoOrReturnToThePool()
        {
            GameObject root = WidgetTests.UiRoot();
            ShortMessage message = ShortMessage.Create(root.transform);
            message.Text = "Critical!";
            UISprite background = message.GetComponentInChildren<UISprite>();
            // The background's width is the label's printed width plus 20 scaled by the current
            // DPI factor, rounded to whole pixels.
            Assert.Equal(Mathf.RoundToInt(WidgetFactory.GetPrintedSize(message.GetComponentInChildren<UILabel>()).x + 20f * DpiAssets.CurrentScale()), background.width);
            // After 15 frames the message has risen past half of its 50 and faded below half
            // alpha; after 35 it is gone.
            message.MoveUpAndFade(50f);
            PlayerLoop.Run(15);
            Assert.True(message.transform.localPosition.y > 25f && background.alpha < 0.5f);
            PlayerLoop.Run(20);
            Assert.Null(GameObject.Find("FightMessage"));

            // The popup starts at y 10 and after 30 frames stands 100 higher at full alpha; after
            // 61 it is inactive rather than destroyed.
            PopupMessage.Show(root, "Level up!", new Vector3(0f, 10f, 0f));
            PlayerLoop.Run(30);
            PopupMessage popup = Object.FindObjectOfType<PopupMessage>();
            Assert.Equal(110f, popup.transform.localPosition.y, 0);
            Assert.Equal(1f, popup.GetComponentInChildren<UILabel>().alpha, 2);
            PlayerLoop.Run(31);
            Assert.False(popup.gameObject.activeSelf);
            // Showing again reuses the same inactive popup: it is active again with the new text,
            // and only one PopupMessage exists.
            PopupMessage.Show(root, "Again", Vector3.zero);
            Assert.True(popup.gameObject.activeSelf);
            Assert.Equal("Again", popup.GetComponentInChildren<UILabel>().text);
            Assert.Single(Object.FindObjectsOfType<PopupMessage>());
        }
    }
}

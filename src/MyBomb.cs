/*
 * A sliceable bomb. When cut, it spawns a two-second explosion effect and carves a 1.6-radius
 * circle around its position out of every registered Slicer2D. Fragments left inside a 2.0-radius
 * circle are discarded, and objects left with no fragments are destroyed. Hitting any Character
 * ends the game. The bomb then destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using com.puzzle.minigame.views;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.CatActor;
using com.puzzle.minigame.manager;
using com.puzzle.minigame.bases;

public class MyBomb : IGameItem {

    private Slicer2D slicer;
    
    // Use this for initialization
    void Start()
    {
        this.slicer = GetComponent<Slicer2D>();
        slicer.AddResultEvent(OnSlice);
    }

    private void ShowEffect()
    {
        var prefab = MonoSingleton<PoolManager>.instance.LoadEffects<GameObject>("Effects_Boom");
        var effect = Instantiate (prefab);
        effect.transform.position = transform.position;
        Destroy (effect, 2);
    }

    private void OnSlice (Slice2D slice)
    {
        ShowEffect ();
        BombBreak();
    }

    private void BombBreak ()
    {
        var cutposition = new Vector2D (transform.position);
        float radius = 1.6f;
        
        // This static count shapes every circle made by Polygon2D.Create. It is lowered to 15 only
        // for these two shapes and set back to 25 at the end of the method.
        Polygon2D.defaultCircleVerticesCount = 15;
        var cutShape = Polygon2D.Create (Polygon2D.PolygonType.Circle, radius);
        var removeShape = Polygon2D.Create (Polygon2D.PolygonType.Circle, radius * 1.25f);
        
        var removecircle = new Polygon2D ();
        // Create builds the circles around the origin, so each point is shifted to the bomb's
        // world position.
        foreach (Vector2D p in removeShape.pointsList) {
            removecircle.AddPoint (new Vector2D (p + cutposition));
        }
        
        var circle = new Polygon2D ();
        foreach (Vector2D p in cutShape.pointsList) {
            circle.AddPoint (new Vector2D (p + cutposition));
        }

        var list = Slicer2D.GetList ();
        foreach (Slicer2D slicer in list) {
            
            // A non-empty result means the circle actually cut this object; untouched objects are
            // skipped.
            Slice2D slice = slicer.PolygonSlice2 (circle);
            if (slice.polygons.Count > 0) {
                
                // The loop runs over a copy, because removing from slice.polygons while
                // enumerating it directly would throw.
                foreach (Polygon2D poly in new List<Polygon2D>(slice.polygons)) {
                    // The remove circle is 1.25 times larger (radius 2.0), so small pieces near
                    // the blast edge are also discarded.
                    if (removecircle.PolyInPoly (poly)) {
                        slice.polygons.Remove (poly);
                    }
                }
                
                if(slice.polygons.Count>0){
                    slicer.PerformResult (slice.polygons, new Slice2D());
                }
                else{
                    Destroy(slicer.gameObject);
                }
                
                // Destroy is deferred to the end of the frame, so the Character check still works
                // on an object destroyed just above.
                var role = slicer.gameObject.GetComponent<Character>();
                if( role ){
                    BaseView<CuttingGame>.instance.GameOver();
                }
                
            }
        }
        Destroy(gameObject); 
        
        Polygon2D.defaultCircleVerticesCount = 25;
    }
}

/*
 * Colors a UI Graphic's vertices with a Unity Gradient along its vertical or horizontal extent.
 * The gradient keys and type come from a JSON text asset at Resources/GradientData/<id>. That
 * asset is reloaded on every mesh rebuild for the id last passed to ChangeGradient, which is 1
 * until then. SaveData writes the current settings to the same place. Offset shifts where the
 * gradient is sampled, and ChangeGradient can tween it, forcing a rebuild on each tween update.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using DG.Tweening.Core;
using DG.Tweening;

[AddComponentMenu("UI/Effects/Gradient")]
public class UIGradient : BaseMeshEffect
{
    //类型
    public enum Type
    {
        Vertical,
        Horizontal,
    }

    /// <summary>
    /// 渐变类型
    /// </summary>
    public Type GradientType;
    /// <summary>
    /// 渐变偏移量
    /// </summary>
    [Range(0, 1f)]
    public float Offset = 0f;

    /// <summary>
    /// 开始/ 结束 偏移量
    /// </summary>
    public float startOffset = 0.05f, endOffset = 0.95f;

    /// <summary>
    /// 每次增长率
    /// </summary>
    public float step = 0.05f;

    /// <summary>
    /// 颜色梯度
    /// </summary>
    public Gradient gradient;

    //当前使用的颜色id
    private int curUseId = 1;

    /// <summary>
    /// 顶点列表
    /// </summary>
    List<UIVertex> vertexList = new List<UIVertex>();

    bool editMode = false;

    /// <summary>
    /// Returns without changes when the asset is missing or lacks array-valued alphaKeys and
    /// colorKeys, so the gradient from the Inspector, or the one loaded last, stays in use.
    /// </summary>
    void LoadGradient( int id )
    {
        //读取数据
        TextAsset file = Resources.Load( "GradientData/" + id ) as TextAsset;
        if( file == null )
        {
            return;
        }

        //反序列化
        JsonData GadientData = JsonMapper.ToObject( file.text );

        //读取数据是否正常
        if( !GadientData.ContainsKey( "alphaKeys" ) || !GadientData.ContainsKey( "colorKeys" ) )
            return;

        //读取数据
        JsonData alphaList = GadientData[ "alphaKeys" ];
        JsonData colorList = GadientData[ "colorKeys" ];

        //读取数据是否正常
        if( !alphaList.IsArray || !colorList.IsArray )
        {
            return;
        }

        //读取类型
        if( GadientData.ContainsKey( "GradientType" ) )
        {
            // Stored as the enum's int, as SaveData writes it: 0 is Vertical, 1 is Horizontal.
            GradientType = (Type)(int)GadientData[ "GradientType" ];
        }

        //读取偏移信息
        if( GadientData.ContainsKey( "startOffset" ) )
        {
            // Values go through ToString and float.Parse so that both int and double JSON numbers
            // convert.
            startOffset = float.Parse( GadientData[ "startOffset" ].ToString() );
        }
        if( GadientData.ContainsKey( "endOffset" ) )
        {
            endOffset = float.Parse( GadientData[ "endOffset" ].ToString() );
        }
        if( GadientData.ContainsKey( "step" ) )
        {
            step = float.Parse( GadientData[ "step" ].ToString() );
        }

        // Array sizes follow the file, so the key counts match what SaveData wrote.
        GradientColorKey[] colorKey = new GradientColorKey[ colorList.Count ];
        GradientAlphaKey[] alphaKey = new GradientAlphaKey[ alphaList.Count ];

        //颜色节点赋值
        for( int i = 0; i < colorList.Count; i++ )
        {
            //颜色通道转换
            float r = float.Parse( colorList[ i ][ "color_r" ].ToString() );
            float g = float.Parse( colorList[ i ][ "color_g" ].ToString() );
            float b = float.Parse( colorList[ i ][ "color_b" ].ToString() );
            float a = float.Parse( colorList[ i ][ "color_a" ].ToString() );

            colorKey[ i ].color = new Color( r, g, b, a );
            colorKey[ i ].time = float.Parse( colorList[ i ][ "time" ].ToString() );
        }

        //透明度节点赋值
        for( int i = 0; i < alphaList.Count; i++ )
        {
            alphaKey[ i ].alpha = float.Parse( alphaList[ i ][ "alpha" ].ToString() );
            alphaKey[ i ].time = float.Parse( alphaList[ i ][ "time" ].ToString() );
        }

        //设置梯度节点
        gradient.SetKeys( colorKey, alphaKey );

        return;
    }

    public override void ModifyMesh( VertexHelper helper )
    {
        // An empty mesh is skipped, which also keeps the bounds scan below from indexing an empty
        // list.
        if( !IsActive() || helper.currentVertCount == 0 )
        {
            return;
        }

        //刷新梯度数据
        LoadGradient( curUseId );

        //投递节点
        vertexList.Clear();
        // The triangle stream is used only to find the mesh bounds; colors are written back to the
        // helper's own vertices below.
        helper.GetUIVertexStream( vertexList );


        int nCount = vertexList.Count;
        switch( GradientType )
        {
            case Type.Vertical:
                {
                    float bottomY = vertexList[ 0 ].position.y;
                    float topY = vertexList[ 0 ].position.y;

                    //找出上下边界
                    float y;
                    // Starts from vertex 0 as both bounds and widens them with every other vertex.
                    for( int i = nCount - 1; i >= 1; --i )
                    {
                        y = vertexList[ i ].position.y;
                        if( y > topY ) topY = y;
                        else if( y < bottomY ) bottomY = y;
                    }

                    // Kept as a reciprocal so each vertex needs one multiply to map its y into the
                    // 0 to 1 range of the gradient.
                    float uiElementHeight = 1f / ( topY - bottomY );

                    UIVertex uiVertex = new UIVertex();
                    for( int i = 0; i < helper.currentVertCount; ++i )
                    {
                        helper.PopulateUIVertex( ref uiVertex, i );
                        // With bottomY -50 and topY 50, uiElementHeight is 0.01; a vertex at y 0
                        // maps to 0.5, and with Offset 0.2 it takes the color at gradient time
                        // 0.3, so raising Offset moves the colors upward.
                        uiVertex.color = gradient.Evaluate( ( uiVertex.position.y - bottomY ) * uiElementHeight - Offset );
                        helper.SetUIVertex( uiVertex, i );
                    }
                }
                break;

            case Type.Horizontal:
                {
                    float leftX = vertexList[ 0 ].position.x;
                    float rightX = vertexList[ 0 ].position.x; ;

                    //找出左右边界
                    float x;
                    for( int i = nCount - 1; i >= 1; --i )
                    {
                        x = vertexList[ i ].position.x;
                        if( x > rightX ) rightX = x;
                        else if( x < leftX ) leftX = x;
                    }

                    float uiElementWidth = 1f / ( rightX - leftX );

                    UIVertex uiVertex = new UIVertex();
                    for( int i = 0; i < helper.currentVertCount; ++i )
                    {
                        helper.PopulateUIVertex( ref uiVertex, i );
                        // Same mapping on x: the left edge samples time -Offset and the right edge
                        // samples 1 - Offset.
                        uiVertex.color = gradient.Evaluate( ( uiVertex.position.x - leftX ) * uiElementWidth - Offset );
                        helper.SetUIVertex( uiVertex, i );
                    }
                }
                break;
        }
    }

    //微调器保存数据
    public void SaveData( int id )
    {
        // The path mirrors the Resources key that LoadGradient reads, so an id saved here is
        // loaded by the same id.
        StreamWriter write = new FileInfo( Application.dataPath
                                          + "/Resources/GradientData/" + id
                                          + ".json" ).CreateText();

        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter( sb );

        writer.WriteObjectStart();

        writer.WritePropertyName( "offset" );
        writer.Write( Offset );

        writer.WritePropertyName( "GradientType" );
        writer.Write( (int)GradientType );

        writer.WritePropertyName( "startOffset" );
        writer.Write( startOffset );

        writer.WritePropertyName( "endOffset" );
        writer.Write( endOffset );

        writer.WritePropertyName( "step" );
        writer.Write( step );

        //透明度写入
        writer.WritePropertyName( "alphaKeys" );
        writer.WriteArrayStart();

        for( int i = 0; i < gradient.alphaKeys.Length; i++ )
        {
            writer.WriteObjectStart();

            writer.WritePropertyName( "alpha" );
            writer.Write( gradient.alphaKeys[ i ].alpha );

            writer.WritePropertyName( "time" );
            writer.Write( gradient.alphaKeys[ i ].time );

            writer.WriteObjectEnd();
        }

        writer.WriteArrayEnd();

        //颜色通道写入
        writer.WritePropertyName( "colorKeys" );
        writer.WriteArrayStart();

        for( int i = 0; i < gradient.colorKeys.Length; i++ )
        {
            writer.WriteObjectStart();

            writer.WritePropertyName( "color_r" );
            writer.Write( gradient.colorKeys[ i ].color.r );

            writer.WritePropertyName( "color_g" );
            writer.Write( gradient.colorKeys[ i ].color.g );

            writer.WritePropertyName( "color_b" );
            writer.Write( gradient.colorKeys[ i ].color.b );

            writer.WritePropertyName( "color_a" );
            writer.Write( gradient.colorKeys[ i ].color.a );

            writer.WritePropertyName( "time" );
            writer.Write( gradient.colorKeys[ i ].time );

            writer.WriteObjectEnd();
        }

        writer.WriteArrayEnd();

        writer.WriteObjectEnd();

        write.WriteLine( sb.ToString() );
        write.Close();
        write.Dispose();
    }

    //加载数据
    public void LoadData( int id )
    {
        // Loads at once, then ChangeGradient records the id so later rebuilds keep reloading it,
        // resets Offset to 0 and marks the vertices dirty.
        LoadGradient( id );
        ChangeGradient( id, 0 );
    }

    //变换颜色
    public void ChangeGradient( int curUseId, float offset, bool smooth = false )
    {
        // Set before any tween starts, so the next rebuild already reads the new id's file.
        this.curUseId = curUseId;

        if( smooth )
        {
            // Tweens Offset from its current value to the target over one second; each update
            // marks the vertices dirty so ModifyMesh resamples with the in-between Offset.
            DOTween.To( () => { return Offset; }, ( float x ) => { Offset = x; }, offset, 1.0f )
                .OnUpdate( () => { UpdateGradient( Offset ); } );
        }
        else
        {
            Offset = offset;
            graphic.SetVerticesDirty();    //立即生效
        }
    }

    //更新梯度
    private void UpdateGradient( float curOffset )
    {
        graphic.SetVerticesDirty();
    }

    /// <summary>
    /// 启动编辑模式
    /// </summary>
    public void EnableEditMode( bool editMode )
    {
        this.editMode = editMode;
    }
}

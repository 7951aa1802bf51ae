using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class generateSky : MonoBehaviour
{
    //Get comp Mesh Filter
    private MeshFilter filter;
    //Cerate direntes maps para interpolacao e visisaun dos dois ultimo mapas
    private float[,] highMap, lastMap;
    //Vertices da mesh do ceu
    private List<Vector3> vertex;

    [Header("Tamanho do plano do ceu")]
    [Tooltip("Tem de ser quadrado (valor tem de ser impar)")]
    public int gridSize = 100;
    [Header("Tempo em segundos")]
    public float secToGenerate;
    private float timerToGenerate;
    //Variaveis de interpolacao
    private float[,] XInterpolation;
    private float[,] YInterpolation;

    [Header("Variaçao de altura ceu")]
    public float minHigh = -20;
    [Header("Variaçao de altura ceu")]
    public float maxHigh = 20;

    //Interpolation variables
    private float distanceFactorLeft;
    private float distanceFactorRight;
    private float bilinearValueLeft;
    private float bilinearValueRight;

    void Awake()
    {
        //GridSize x GridSize heightMap creation
        highMap = new float[gridSize, gridSize];
        lastMap = new float[gridSize, gridSize];
        //get reference to the filter
        filter = GetComponent<MeshFilter>();

        //fill the first heightMaps
        FillMap();

        //generates the mesh skye
        Generate();
    }

    void Update()
    {
        //check se o lerping acabou
        if ((timerToGenerate / secToGenerate) >= 1)
        {
            //reset
            timerToGenerate = 0f;
            //novo mapa
            FillMap();
        }
        else
        {
            //dar lerping em volta do timer, altamento submitido
            timerToGenerate += Time.deltaTime;
        }

        //faz o update do mesmo mesh a cada iteraccao
        UpdateMesh();
    }

    //update da mesh
    void UpdateMesh()
    {
        
        //Limpar mesh vertices
        vertex.Clear();
        //transfere os vertices do array para uma lista de vertices;
        vertex = filter.mesh.vertices.ToList();

        //contador
        int k = 0;

        //O loop em two dimensoes end based on the gridSize
        for (int i = 0; i < gridSize; i++)
        {
            for (int j = 0; j < gridSize; j++)
            {
                //Para cada item do mesh vai ser alterado o componente y
                vertex[k] = new Vector3(vertex[k].x, Mathf.Lerp(lastMap[i, j], highMap[i, j], timerToGenerate / secToGenerate), vertex[k].z);
                //contador  
                k++;
            }
        }

        //Mesh Vertices recebem os novos valores
        filter.mesh.SetVertices(vertex); 
    }
    /// <summary>
    /// Fill the first column and the first line of the map
    /// </summary>
    void FillMap()
    {
        //Guarda o Mapa actual no mapa antigo
        lastMap = (float[,])highMap.Clone();

        //cria uma altura inicial aleatoria para a primeira linha e para a primeira coluna
        for (int i = 0; i < gridSize; i++)
            for (int j = 0; j < gridSize; j++)
            {
                if (i == 0 || i == (gridSize - 1) || j == 0 || j == (gridSize - 1))
                    highMap[i, j] = Random.Range(minHigh, maxHigh);

            }


        //Com base no mesmo mapa no qual estamos a trabalhar, interpolam as respectivas variaveis
        XInterpolation = (float[,])highMap.Clone();
        YInterpolation = (float[,])highMap.Clone();

        //Loop da interpolacao
        for (int i = 1; i < gridSize - 1; i++)
        {
            for (int j = 1; j < gridSize - 1; j++)
            {
                //distancia relativa de i,j, em relacao a gridSize, em x
                distanceFactorRight = (float)j / gridSize;
                //quando mais embaixo a distancia estiver, mais importante vai ser o lado direito nos calculos;
                distanceFactorLeft = 1 - distanceFactorRight;

                //cubic hemite blending functions -Peso do Lado Esquerdo; decresce quanto mais perto esta do lado direito
                bilinearValueLeft = -2 * Mathf.Pow(distanceFactorLeft, 3) + 3 * Mathf.Pow(distanceFactorLeft, 2);
                //cubic hemite blending functions - peso do lado direito; cresce quanto mais perto esta do lado direito
                bilinearValueRight = -2 * Mathf.Pow(distanceFactorRight, 3) + 3 * Mathf.Pow(distanceFactorRight, 2);
                //finalmente quando para o y,
                YInterpolation[i, j] = bilinearValueLeft * highMap[i, 0] + bilinearValueRight * highMap[i, (gridSize - 1)];
            }
        }

        for (int i = 1; i < gridSize - 1; i++)
        {
            for (int j = 1; j < gridSize - 1; j++)
            {
                //mesmo processo no x
                distanceFactorRight = (float)j / gridSize;
                distanceFactorLeft = 1 - distanceFactorRight;

                bilinearValueLeft = -2 * Mathf.Pow(distanceFactorLeft, 3) + 3 * Mathf.Pow(distanceFactorLeft, 2);
                bilinearValueRight = -2 * Mathf.Pow(distanceFactorRight, 3) + 3 * Mathf.Pow(distanceFactorRight, 2);
                //guarda a altura interpolada do x na matriz X;
                XInterpolation[j, i] = bilinearValueLeft * highMap[0, i] + bilinearValueRight * highMap[(gridSize - 1), i];
            }
        }

        //como ja nos temos as duas linhas que ah medida que as percorremos vai diminuida a influencia de um extremo e aumentando o outro
        //nos temos de realizar a media desses resultados
        for (int i = 1; i < gridSize - 1; i++)
        {
            for (int j = 1; j < gridSize - 1; j++)
            {
                highMap[i, j] = ((XInterpolation[i, j] + YInterpolation[i, j]) / 2);
            }
        }
    }

    void Generate()
    {
        //Vertices da mesh geracao primeira frame com o mapa gerado no awake();
        vertex = filter.mesh.vertices.ToList();

        int z = 0;
        for (int i = 0; i < gridSize; i++)
        {
            for (int j = 0; j < gridSize; j++)
            {
                vertex[z] = new Vector3(vertex[z].x, highMap[i, j], vertex[z].z);
                z++;
            }
        }

        filter.mesh.SetVertices(vertex);

        //preenche o proximo mapa, gerado primeira vez no awake()
        FillMap();
    }
}

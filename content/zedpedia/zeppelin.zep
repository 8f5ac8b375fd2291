{
Zeppelin
Zedpedia
10
zedphoto
0
0
}
{
The zeppelin carries your squads to a territory.
}

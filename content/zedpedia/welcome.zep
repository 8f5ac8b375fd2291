{
Welcome!
Zedpedia
1
zedphoto
0
0
}
{
Pick a territory on the map and send the zeppelin there to start a city mission.
}

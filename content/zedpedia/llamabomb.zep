{
Llama Bombs
Zedpedia
9
zedphoto
0
0
}
{
Llama bombs can be bought on the map and dropped on a city.
}

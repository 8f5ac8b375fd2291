{
Victory Track
Zedpedia
8
zedphoto
0
0
}
{
The victory track shows the points of both sides. The first side to reach the goal wins the campaign.
}
